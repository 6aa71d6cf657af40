/*
 * Page control that creates its own view model when constructed and binds its markup to it.
 */
using QSideloader.ViewModels;
using ReactiveUI.Avalonia;

namespace QSideloader.Views.Pages
{
    public partial class DownloadedGamesView : ReactiveUserControl<DownloadedGamesViewModel>
    {
        public DownloadedGamesView()
        {
            InitializeComponent();
            ViewModel = new DownloadedGamesViewModel();
            // Markup bindings resolve through DataContext, so it must hold this same instance.
            DataContext = ViewModel;
        }
    }
}
