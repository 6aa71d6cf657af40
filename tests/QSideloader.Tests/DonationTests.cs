using System.IO.Compression;
using Avalonia.Headless.XUnit;
using QSideloader.Properties;
using QSideloader.Services;
using QSideloader.ViewModels;
using ReactiveUI.Primitives.Signals;

namespace QSideloader.Tests;

public class DonationTests
{
    private static async Task<InstalledAppsViewModel> LoadAppsAsync()
    {
        var viewModel = new InstalledAppsViewModel(true);
        await viewModel.GetInstalledAppsAsync(true);
        return viewModel;
    }

    private static IEnumerable<(string, string)> Shown(InstalledAppsViewModel viewModel) =>
        viewModel.DisplayedInstalledApps.Select(a => (a.PackageName, a.DonationStatus));

    [AvaloniaFact]
    public async Task Statuses_AndWhatIsDisplayed_WithAndWithoutShowHidden()
    {
        using var environment = await TestEnvironment.StartAsync();
        var viewModel = await LoadAppsAsync();

        Assert.Equal([("com.standin.alpha", Resources.NewVersion), ("org.homebrew.sketchpad", Resources.NewApp)],
            Shown(viewModel));
        Assert.Equal("Alpha Quest", viewModel.DisplayedInstalledApps[0].AppName);
        Assert.Equal("1.5.0", viewModel.DisplayedInstalledApps[0].VersionName);

        viewModel.ShowHidden = true;
        Assert.Equal(
            [
                ("com.standin.alpha", Resources.NewVersion), ("com.standin.gamma", Resources.UpToDate),
                ("org.homebrew.sketchpad", Resources.NewApp)
            ], Shown(viewModel));

        Settings.Instance.DonatedPackages["com.standin.alpha"] = 15;
        Settings.Instance.IgnoredPackages.Add("org.homebrew.sketchpad");
        await viewModel.GetInstalledAppsAsync(false);
        Assert.Equal(
            [
                ("com.standin.alpha", Resources.Donated), ("com.standin.gamma", Resources.UpToDate),
                ("org.homebrew.sketchpad", Resources.Ignored)
            ], Shown(viewModel));

        viewModel.ShowHidden = false;
        Assert.Empty(viewModel.DisplayedInstalledApps);
    }

    [AvaloniaFact]
    public async Task DonateSelected_UploadsAnArchiveWithApkAndObb_AndMarksTheAppDonated()
    {
        using var environment = await TestEnvironment.StartAsync();
        var viewModel = await LoadAppsAsync();
        viewModel.DisplayedInstalledApps.Single(a => a.PackageName == "com.standin.alpha").IsSelected = true;

        await viewModel.DonateSelected.Execute();

        var archive = Assert.Single(Directory.GetFiles(environment.Uploads));
        Assert.Equal("Alpha Quest v15 com.standin.alpha.zip", Path.GetFileName(archive));
        using (var zip = ZipFile.OpenRead(archive))
            Assert.Equal(["com.standin.alpha.apk", "com.standin.alpha/main.15.com.standin.alpha.obb"],
                zip.Entries.Select(e => e.FullName).Order());
        Assert.Equal(15, Settings.Instance.DonatedPackages["com.standin.alpha"]);
        Assert.Equal([("org.homebrew.sketchpad", Resources.NewApp)], Shown(viewModel));
    }

    [AvaloniaFact]
    public async Task IgnoreSelected_HidesTheAppAndKeepsItIgnored()
    {
        using var environment = await TestEnvironment.StartAsync();
        var viewModel = await LoadAppsAsync();
        viewModel.DisplayedInstalledApps.Single(a => a.PackageName == "org.homebrew.sketchpad").IsSelected = true;

        viewModel.IgnoreSelectedApps();

        Assert.Equal([("com.standin.alpha", Resources.NewVersion)], Shown(viewModel));
        Assert.Contains("org.homebrew.sketchpad", File.ReadAllText(Path.Combine(environment.Root, "settings.json")));
    }

    [Fact]
    public async Task TokenUpload_PutsTheTokenWithTheDonorsNameIntoTheUploadFolder()
    {
        using var environment = await TestEnvironment.StartAsync();

        await new InstalledAppsViewModel(true).UploadAccountTokenAsync("Kind Donor");

        using var zip = ZipFile.OpenRead(Assert.Single(Directory.GetFiles(environment.Uploads)));
        string Read(string entry) => new StreamReader(zip.GetEntry(entry)!.Open()).ReadToEnd();
        Assert.Equal("Kind Donor", Read("donor.txt"));
        Assert.Equal(File.ReadAllText(Path.Combine(environment.Device, "data/system_ce/0/accounts_ce.db")), Read("token"));
    }
}
