using System.Globalization;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using QSideloader.Converters;
using QSideloader.Services;
using QSideloader.ViewModels;
using QSideloader.Views;
using QSideloader.Views.Pages;

namespace QSideloader.Tests;

public class AvailableGamesTests
{
    [Fact]
    public async Task GameList_IsReadFromTheMirror()
    {
        using var environment = await TestEnvironment.StartAsync();

        var games = await DownloaderService.Instance.GetGameListAsync();

        Assert.Equal(["Alpha Quest v10+1.0.0", "Alpha Quest v12+1.2.0", "Beta Racer v7+0.7", "Gamma Puzzle v3+3.0"],
            games.Select(g => g.ReleaseName));
        var alpha = games[1];
        Assert.Equal(("Alpha Quest", "com.standin.alpha", 12, "2026-09-14 18:30 UTC", 1450),
            (alpha.GameName, alpha.PackageName, alpha.VersionCode, alpha.LastUpdated, alpha.GameSize));
    }

    [AvaloniaFact]
    public async Task Page_ListsGamesWithThumbnails_MarksInstalledOnes_AndEnablesInstall()
    {
        using var environment = await TestEnvironment.StartAsync();
        var page = new AvailableGamesView();
        var window = new Window { Content = page };
        window.Show();
        var viewModel = page.ViewModel!;

        await viewModel.RefreshAsync();
        Dispatcher.UIThread.RunJobs();

        Assert.Equal([true, true, false, true], viewModel.AvailableGames.Select(g => g.IsInstalled));
        Assert.All(viewModel.AvailableGames, g => Assert.True(File.Exists(g.ThumbnailPath)));
        var installButtons = page.GetLogicalDescendants().OfType<Button>().Where(b => b.Name == "GameCardInstallButton");
        Assert.Equal(4, installButtons.Count(b => b.IsEnabled == viewModel.IsDeviceConnected));
        window.Close();
    }

    [Fact]
    public async Task Install_OfAGameNotDownloaded_DownloadsItAndPutsItOnTheHeadset()
    {
        using var environment = await TestEnvironment.StartAsync();
        var beta = (await DownloaderService.Instance.GetGameListAsync()).Single(g => g.PackageName == "com.standin.beta");

        await beta.InstallAsync();

        Assert.True(File.Exists(Path.Combine(environment.Downloads, "Beta Racer v7+0.7/com.standin.beta.apk")));
        Assert.Equal(7, (await AdbService.Instance.GetInstalledPackagesAsync())["com.standin.beta"]);
        Assert.True(beta.IsInstalled);
    }

    [Fact]
    public void SizeConverter_ShowsMegabytesBelowOneGigabyte_AndGigabytesFromThere()
    {
        var converter = new GameSizeValueConverter();
        string? Convert(int megabytes) =>
            (string?)converter.Convert(megabytes, typeof(string), null, CultureInfo.InvariantCulture);

        Assert.Equal("1023 MB", Convert(1023));
        Assert.Equal("1.00 GB", Convert(1024));
    }
}
