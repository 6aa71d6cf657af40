using Avalonia.Controls;

namespace QSideloader.Views;

public partial class MainWindow : Window
{
    public MainWindow() => InitializeComponent();
}
