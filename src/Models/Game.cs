using System.IO;
using System.Threading.Tasks;
using QSideloader.Services;
using QSideloader.Views;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace QSideloader.Models;

/// <summary>
/// One release of a game in the mirror's game list.
/// </summary>
public class Game : ReactiveObject
{
    private bool _isInstalled;
    private bool _isSelected;
    private string? _thumbnailPath;

    public Game()
    {
        Install = ReactiveCommand.CreateFromTask(InstallAsync);
        Download = ReactiveCommand.CreateFromTask(DownloadAsync);
        ShowDetailsWindow = ReactiveCommand.Create(() => new GameDetailsWindow { DataContext = this }.Show());
    }

    public string GameName { get; init; } = "";
    public string ReleaseName { get; init; } = "";
    public string PackageName { get; init; } = "";
    public int VersionCode { get; init; }
    public string LastUpdated { get; init; } = "";

    /// <summary>Size in MB.</summary>
    public int GameSize { get; init; }

    public string? ThumbnailPath
    {
        get => _thumbnailPath;
        set => this.RaiseAndSetIfChanged(ref _thumbnailPath, value);
    }

    public bool IsInstalled
    {
        get => _isInstalled;
        set => this.RaiseAndSetIfChanged(ref _isInstalled, value);
    }

    public bool IsSelected
    {
        get => _isSelected;
        set => this.RaiseAndSetIfChanged(ref _isSelected, value);
    }

    public ReactiveCommand<RxVoid, RxVoid> Install { get; }
    public ReactiveCommand<RxVoid, RxVoid> Download { get; }
    public ReactiveCommand<RxVoid, RxVoid> ShowDetailsWindow { get; }

    /// <summary>Downloads the release when it is not in DownloadsLocation yet, then installs it on the headset.</summary>
    public async Task InstallAsync()
    {
        var folder = Path.Combine(Settings.Instance.DownloadsLocation, ReleaseName);
        if (!Directory.Exists(folder))
            folder = await DownloaderService.Instance.DownloadAsync(this);
        await AdbService.Instance.InstallAsync(folder);
        IsInstalled = true;
    }

    private Task DownloadAsync() => DownloaderService.Instance.DownloadAsync(this);
}
