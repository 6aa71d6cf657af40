using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using QSideloader.Models;
using QSideloader.Services;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace QSideloader.ViewModels;

public class AvailableGamesViewModel : DeviceViewModelBase
{
    public AvailableGamesViewModel()
    {
        Refresh = CreateBusyCommand(RefreshAsync);
        UpdateInstalledStatus = ReactiveCommand.CreateFromTask(UpdateInstalledStatusAsync);
        ((ICommand)Refresh).Execute(null);
    }

    /// <summary>The mirror's games.</summary>
    public ObservableCollection<Game> AvailableGames { get; } = new();

    public ReactiveCommand<RxVoid, RxVoid> Refresh { get; }
    public ReactiveCommand<RxVoid, RxVoid> UpdateInstalledStatus { get; }

    /// <summary>Reads the mirror's game list with thumbnails, then marks the games installed on the headset.</summary>
    public async Task RefreshAsync()
    {
        var games = await DownloaderService.Instance.GetGameListAsync();
        await DownloaderService.Instance.DownloadThumbnailsAsync(games);
        AvailableGames.Clear();
        foreach (var game in games)
            AvailableGames.Add(game);
        await UpdateInstalledStatusAsync();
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
