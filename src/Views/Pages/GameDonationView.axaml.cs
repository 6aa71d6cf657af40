/*
 * Page view that loads its markup, then creates its own InstalledAppsViewModel with argument true
 * and binds to it.
 */
using ReactiveUI.Avalonia;
using QSideloader.ViewModels;

namespace QSideloader.Views.Pages;

public partial class GameDonationView : ReactiveUserControl<InstalledAppsViewModel>
{
    public GameDonationView()
    {
        InitializeComponent();
        ViewModel = new InstalledAppsViewModel(true);
        // Markup bindings resolve against this same instance.
        DataContext = ViewModel;
    }
}
