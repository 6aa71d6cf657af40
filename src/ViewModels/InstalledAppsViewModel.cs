using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia.Controls;
using FluentAvalonia.UI.Controls;
using QSideloader.Models;
using QSideloader.Properties;
using QSideloader.Services;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace QSideloader.ViewModels;

/// <summary>
/// The headset's third-party apps; made for the donation page (true), each app gets its donation status.
/// </summary>
public class InstalledAppsViewModel : DeviceViewModelBase
{
    private readonly bool _forDonation;
    private List<InstalledApp> _installedApps = new();
    private List<Game> _games = new();
    private bool _isLoading;
    private bool _showHidden;

    public InstalledAppsViewModel(bool forDonation)
    {
        _forDonation = forDonation;
        GetInstalledApps = ReactiveCommand.CreateFromTask<string?>(rescan => GetInstalledAppsAsync(rescan == bool.TrueString));
        DonateSelected = ReactiveCommand.CreateFromTask(() =>
            DonateAsync(DisplayedInstalledApps.Where(a => a.IsSelected).ToList()));
        DonateAllGames = ReactiveCommand.CreateFromTask(() =>
            DonateAsync(DisplayedInstalledApps.Where(IsWorthDonating).ToList()));
        IgnoreSelected = ReactiveCommand.Create(IgnoreSelectedApps);
        ShowTokenUploadDialog = ReactiveCommand.CreateFromTask(ShowTokenUploadDialogAsync);
    }

    public ObservableCollection<InstalledApp> DisplayedInstalledApps { get; } = new();

    public bool IsLoading
    {
        get => _isLoading;
        set => this.RaiseAndSetIfChanged(ref _isLoading, value);
    }

    /// <summary>Shows every app, not only the ones worth donating.</summary>
    public bool ShowHidden
    {
        get => _showHidden;
        set
        {
            this.RaiseAndSetIfChanged(ref _showHidden, value);
            UpdateDisplayedApps();
        }
    }

    /// <summary>Parameter "True" reads the headset again; otherwise the apps last read are refiltered.</summary>
    public ReactiveCommand<string?, RxVoid> GetInstalledApps { get; }
    public ReactiveCommand<RxVoid, RxVoid> DonateSelected { get; }
    public ReactiveCommand<RxVoid, RxVoid> DonateAllGames { get; }
    public ReactiveCommand<RxVoid, RxVoid> IgnoreSelected { get; }
    public ReactiveCommand<RxVoid, RxVoid> ShowTokenUploadDialog { get; }

    public async Task GetInstalledAppsAsync(bool rescan)
    {
        IsLoading = true;
        try
        {
            if (rescan || _installedApps.Count == 0)
            {
                _games = await DownloaderService.Instance.GetGameListAsync();
                var apps = new List<InstalledApp>();
                foreach (var (package, versionCode) in await AdbService.Instance.GetInstalledPackagesAsync())
                    apps.Add(new InstalledApp
                    {
                        AppName = _games.FirstOrDefault(g => g.PackageName == package)?.GameName ?? package,
                        PackageName = package,
                        VersionCode = versionCode,
                        VersionName = await AdbService.Instance.GetVersionNameAsync(package)
                    });
                _installedApps = apps.OrderBy(a => a.AppName).ToList();
            }

            UpdateDisplayedApps();
        }
        finally
        {
            IsLoading = false;
        }
    }

    private string GetDonationStatus(InstalledApp app)
    {
        var releases = _games.Where(g => g.PackageName == app.PackageName).ToList();
        if (Settings.Instance.IgnoredPackages.Contains(app.PackageName))
            return Resources.Ignored;
        if (Settings.Instance.DonatedPackages.TryGetValue(app.PackageName, out var donated) && donated == app.VersionCode)
            return Resources.Donated;
        if (releases.Count == 0)
            return Resources.NewApp;
        return releases.All(g => app.VersionCode > g.VersionCode) ? Resources.NewVersion : Resources.UpToDate;
    }

    private static bool IsWorthDonating(InstalledApp app) =>
        app.DonationStatus == Resources.NewApp || app.DonationStatus == Resources.NewVersion;

    /// <summary>Sets the donation statuses and shows the apps worth donating, or all of them with ShowHidden.</summary>
    private void UpdateDisplayedApps()
    {
        DisplayedInstalledApps.Clear();
        foreach (var app in _installedApps)
        {
            app.IsSelected = false;
            if (!_forDonation)
            {
                DisplayedInstalledApps.Add(app);
                continue;
            }

            app.DonationStatus = GetDonationStatus(app);
            if (ShowHidden || IsWorthDonating(app))
                DisplayedInstalledApps.Add(app);
        }
    }

    /// <summary>
    /// Pulls each app (apk and OBB) from the headset, zips it, uploads the archive and records the donation.
    /// </summary>
    public async Task DonateAsync(IReadOnlyList<InstalledApp> apps)
    {
        foreach (var app in apps)
        {
            var archiveName = string.Join("_",
                $"{app.AppName} v{app.VersionCode} {app.PackageName}.zip".Split(Path.GetInvalidFileNameChars()));
            await UploadArchiveAsync(archiveName, folder => AdbService.Instance.PullAppAsync(app.PackageName, folder));
            Settings.Instance.DonatedPackages[app.PackageName] = app.VersionCode;
            Settings.Instance.Save();
        }

        UpdateDisplayedApps();
    }

    public void IgnoreSelectedApps()
    {
        var selected = DisplayedInstalledApps.Where(a => a.IsSelected);
        foreach (var app in selected.Where(a => !Settings.Instance.IgnoredPackages.Contains(a.PackageName)))
            Settings.Instance.IgnoredPackages.Add(app.PackageName);
        Settings.Instance.Save();
        UpdateDisplayedApps();
    }

    private async Task ShowTokenUploadDialogAsync()
    {
        var donorName = new TextBox();
        var dialog = new FAContentDialog
        {
            Title = Resources.TokenUploadDialogTitle,
            Content = new StackPanel
            {
                Spacing = 8,
                Children =
                {
                    new TextBlock { Text = Resources.TokenUploadDialogText, TextWrapping = Avalonia.Media.TextWrapping.Wrap },
                    new TextBlock { Text = Resources.DonorNameLabel },
                    donorName
                }
            },
            PrimaryButtonText = Resources.SendButton,
            CloseButtonText = Resources.CancelButton
        };
        if (await dialog.ShowAsync() == FAContentDialogResult.Primary)
            await UploadAccountTokenAsync(donorName.Text ?? "");
    }

    /// <summary>Pulls the account token from the headset and uploads it, with the donor's name, in one archive.</summary>
    public Task UploadAccountTokenAsync(string donorName) =>
        UploadArchiveAsync($"AccountToken_{DateTime.UtcNow:yyyyMMddHHmmss}.zip", async folder =>
        {
            await AdbService.Instance.PullAccountTokenAsync(Path.Combine(folder, "token"));
            await File.WriteAllTextAsync(Path.Combine(folder, "donor.txt"), donorName);
        });

    /// <summary>Fills a temporary folder, zips it into one archive and uploads that to UploadRemote.</summary>
    private static async Task UploadArchiveAsync(string archiveName, Func<string, Task> fillFolder)
    {
        var workFolder = Directory.CreateTempSubdirectory();
        try
        {
            var contentFolder = workFolder.CreateSubdirectory("content").FullName;
            await fillFolder(contentFolder);
            var archive = Path.Combine(workFolder.FullName, archiveName);
            ZipFile.CreateFromDirectory(contentFolder, archive);
            await DownloaderService.Instance.UploadAsync(archive);
        }
        finally
        {
            workFolder.Delete(true);
        }
    }

    protected override void OnDeviceConnected() => ((ICommand)GetInstalledApps).Execute(bool.TrueString);
}
