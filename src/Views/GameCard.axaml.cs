/*
 * User control whose constructor populates itself from its paired XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace QSideloader.Views;

public partial class GameCard : UserControl
{
    public GameCard() => InitializeComponent();

    /// <summary>
    /// Without this load, the control would show no XAML-defined content.
    /// </summary>
    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
