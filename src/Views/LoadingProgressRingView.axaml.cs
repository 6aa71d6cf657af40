using Avalonia.Controls;

namespace QSideloader.Views;

/// <summary>
/// A progress ring over a dimmed background, shown over a page while it loads.
/// </summary>
public partial class LoadingProgressRingView : UserControl
{
    public LoadingProgressRingView() => InitializeComponent();
}
