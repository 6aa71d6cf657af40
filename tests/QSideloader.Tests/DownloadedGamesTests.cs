using System.Globalization;
using Avalonia.Headless.XUnit;
using QSideloader.Converters;
using QSideloader.Properties;
using QSideloader.Services;
using QSideloader.ViewModels;

namespace QSideloader.Tests;

public class DownloadedGamesTests
{
    [AvaloniaFact]
    public async Task Refresh_FindsEachReleaseWithItsUpdateStatus()
    {
        using var environment = await TestEnvironment.StartAsync();
        environment.AddDownload("Alpha Quest v10+1.0.0");
        environment.AddDownload("Alpha Quest v12+1.2.0");
        Directory.CreateDirectory(Path.Combine(environment.Downloads, "Homebrew Game v1"));
        var viewModel = new DownloadedGamesViewModel();

        await viewModel.RefreshAsync();

        var converter = new UpdateStatusStringValueConverter();
        Assert.Equal(
            [
                ("Alpha Quest v10+1.0.0", string.Format(Resources.UpdateAvailableStatus, 10, 12)),
                ("Alpha Quest v12+1.2.0", Resources.UpToDate),
                ("Homebrew Game v1", Resources.NA)
            ],
            viewModel.DownloadedGames.Select(g =>
                (g.ReleaseName, (string?)converter.Convert(g, typeof(string), null, CultureInfo.InvariantCulture))));
    }

    [AvaloniaFact]
    public async Task InstallSelected_InstallsOnlyTheSelectedGame()
    {
        using var environment = await TestEnvironment.StartAsync();
        environment.AddDownload("Alpha Quest v10+1.0.0");
        environment.AddDownload("Beta Racer v7+0.7");
        var viewModel = new DownloadedGamesViewModel();
        await viewModel.RefreshAsync();
        viewModel.DownloadedGames.Single(g => g.PackageName == "com.standin.beta").IsSelected = true;

        await viewModel.InstallSelectedAsync();

        var packages = await AdbService.Instance.GetInstalledPackagesAsync();
        Assert.Equal(7, packages["com.standin.beta"]);
        Assert.Equal(15, packages["com.standin.alpha"]);
    }

    [AvaloniaFact]
    public async Task DeleteSelected_RemovesOnlyTheSelectedFolderAndRow()
    {
        using var environment = await TestEnvironment.StartAsync();
        environment.AddDownload("Alpha Quest v10+1.0.0");
        var beta = environment.AddDownload("Beta Racer v7+0.7");
        var viewModel = new DownloadedGamesViewModel();
        await viewModel.RefreshAsync();
        viewModel.DownloadedGames.Single(g => g.PackageName == "com.standin.beta").IsSelected = true;

        await viewModel.DeleteSelectedAsync();

        Assert.False(Directory.Exists(beta));
        Assert.Equal(["Alpha Quest v10+1.0.0"], viewModel.DownloadedGames.Select(g => g.ReleaseName));
    }
}
