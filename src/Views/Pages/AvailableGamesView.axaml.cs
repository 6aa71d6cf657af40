using QSideloader.ViewModels;
using ReactiveUI.Avalonia;

namespace QSideloader.Views.Pages;

public partial class AvailableGamesView : ReactiveUserControl<AvailableGamesViewModel>
{
    public AvailableGamesView()
    {
        InitializeComponent();
        ViewModel = new AvailableGamesViewModel();
        DataContext = ViewModel;
    }
}
