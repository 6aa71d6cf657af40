using System.Collections.ObjectModel;
using System.Linq;
using ReactiveUI.Primitives;
using System.Threading.Tasks;
using System.Windows.Input;
using QSideloader.Models;
using QSideloader.Services;
using ReactiveUI;

namespace QSideloader.ViewModels;

public class AvailableGamesViewModel : DeviceViewModelBase
{
    private bool _isBusy;

    public AvailableGamesViewModel()
    {
        Refresh = ReactiveCommand.CreateFromTask(RefreshAsync);
        UpdateInstalledStatus = ReactiveCommand.CreateFromTask(UpdateInstalledStatusAsync);
        ((ICommand)Refresh).Execute(null);
    }

    /// <summary>The mirror's games.</summary>
    public ObservableCollection<Game> AvailableGames { get; } = new();

    public bool IsBusy
    {
        get => _isBusy;
        set => this.RaiseAndSetIfChanged(ref _isBusy, value);
    }

    public ReactiveCommand<RxVoid, RxVoid> Refresh { get; }
    public ReactiveCommand<RxVoid, RxVoid> UpdateInstalledStatus { get; }

    /// <summary>Reads the mirror's game list with thumbnails, then marks the games installed on the headset.</summary>
    public async Task RefreshAsync()
    {
        IsBusy = true;
        try
        {
            var games = await DownloaderService.Instance.GetGameListAsync();
            await DownloaderService.Instance.DownloadThumbnailsAsync(games);
            AvailableGames.Clear();
            foreach (var game in games)
                AvailableGames.Add(game);
            await UpdateInstalledStatusAsync();
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>Sets each game's IsInstalled from the headset's installed packages.</summary>
    public async Task UpdateInstalledStatusAsync()
    {
        if (!AdbService.Instance.IsDeviceConnected)
            return;
        var installed = await AdbService.Instance.GetInstalledPackagesAsync();
        foreach (var game in AvailableGames.ToList())
            game.IsInstalled = installed.ContainsKey(game.PackageName);
    }

    protected override void OnDeviceConnected() => ((ICommand)UpdateInstalledStatus).Execute(null);
}
