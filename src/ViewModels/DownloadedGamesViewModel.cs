using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using QSideloader.Models;
using QSideloader.Services;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace QSideloader.ViewModels;

public class DownloadedGamesViewModel : DeviceViewModelBase
{
    public DownloadedGamesViewModel()
    {
        Install = CreateBusyCommand(InstallSelectedAsync);
        Delete = CreateBusyCommand(DeleteSelectedAsync);
        Refresh = CreateBusyCommand(RefreshAsync);
        ((ICommand)Refresh).Execute(null);
    }

    public ObservableCollection<DownloadedGame> DownloadedGames { get; } = new();

    public ReactiveCommand<RxVoid, RxVoid> Install { get; }
    public ReactiveCommand<RxVoid, RxVoid> Delete { get; }
    public ReactiveCommand<RxVoid, RxVoid> Refresh { get; }

    /// <summary>
    /// Scans DownloadsLocation: one DownloadedGame per release folder, matched to the game list by release name.
    /// </summary>
    public async Task RefreshAsync()
    {
        var games = await DownloaderService.Instance.GetGameListAsync();
        var location = Settings.Instance.DownloadsLocation;
        var folders = Directory.Exists(location) ? Directory.GetDirectories(location).Order().ToList() : [];
        DownloadedGames.Clear();
        foreach (var folder in folders)
        {
            var releaseName = Path.GetFileName(folder);
            var game = games.FirstOrDefault(g => g.ReleaseName == releaseName);
            DownloadedGames.Add(game is null
                ? new DownloadedGame { GameName = releaseName, ReleaseName = releaseName, Folder = folder }
                : new DownloadedGame
                {
                    GameName = game.GameName,
                    ReleaseName = releaseName,
                    PackageName = game.PackageName,
                    VersionCode = game.VersionCode,
                    LastUpdated = game.LastUpdated,
                    GameSize = game.GameSize,
                    Folder = folder,
                    LatestVersionCode = games.Where(g => g.PackageName == game.PackageName).Max(g => g.VersionCode)
                });
        }
    }

    public async Task InstallSelectedAsync()
    {
        foreach (var game in DownloadedGames.Where(g => g.IsSelected).ToList())
            await AdbService.Instance.InstallAsync(game.Folder);
    }

    /// <summary>Deletes the selected games' folders, then rescans.</summary>
    public async Task DeleteSelectedAsync()
    {
        foreach (var game in DownloadedGames.Where(g => g.IsSelected).ToList())
            Directory.Delete(game.Folder, true);
        await RefreshAsync();
    }
}
