using Avalonia.Controls;

namespace QSideloader.Views;

/// <summary>
/// A game's thumbnail and details, opened by the details button of its card.
/// </summary>
public partial class GameDetailsWindow : Window
{
    public GameDetailsWindow() => InitializeComponent();
}
