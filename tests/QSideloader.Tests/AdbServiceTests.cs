using QSideloader.Services;

namespace QSideloader.Tests;

public class AdbServiceTests
{
    [Fact]
    public async Task InstalledRelease_IsFoundWithVersionAndObb_AndPulledBack()
    {
        using var environment = await TestEnvironment.StartAsync();
        var adb = AdbService.Instance;

        await adb.InstallAsync(Path.Combine(environment.Mirror, "Beta Racer v7+0.7"));
        await adb.InstallAsync(Path.Combine(environment.Mirror, "Alpha Quest v12+1.2.0"));

        var packages = await adb.GetInstalledPackagesAsync();
        Assert.Equal(7, packages["com.standin.beta"]);
        Assert.Equal(12, packages["com.standin.alpha"]);
        Assert.Equal("1.2.0", await adb.GetVersionNameAsync("com.standin.alpha"));
        Assert.True(File.Exists(Path.Combine(environment.Device,
            "sdcard/Android/obb/com.standin.alpha/main.12.com.standin.alpha.obb")));

        var pulled = Directory.CreateDirectory(Path.Combine(environment.Root, "pulled")).FullName;
        await adb.PullAppAsync("com.standin.alpha", pulled);
        Assert.True(File.Exists(Path.Combine(pulled, "com.standin.alpha.apk")));
        Assert.True(File.Exists(Path.Combine(pulled, "com.standin.alpha/main.12.com.standin.alpha.obb")));
    }

    [Fact]
    public async Task PullApp_WithoutObbFolder_PullsOnlyTheApk()
    {
        using var environment = await TestEnvironment.StartAsync();
        var pulled = Directory.CreateDirectory(Path.Combine(environment.Root, "pulled")).FullName;

        await AdbService.Instance.PullAppAsync("com.standin.gamma", pulled);

        Assert.Equal(["com.standin.gamma.apk"], Directory.GetFileSystemEntries(pulled).Select(Path.GetFileName));
    }

    [Fact]
    public async Task Install_OfABrokenApk_FailsWithTheToolsErrorOutput()
    {
        using var environment = await TestEnvironment.StartAsync();
        var release = Directory.CreateDirectory(Path.Combine(environment.Root, "broken")).FullName;
        File.WriteAllText(Path.Combine(release, "broken.apk"), "not a zip");

        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => AdbService.Instance.InstallAsync(release));

        Assert.Contains("INSTALL_FAILED_INVALID_APK", error.Message);
    }

    [Fact]
    public async Task MissingDeviceFolder_MeansNoDevice()
    {
        using var environment = await TestEnvironment.StartAsync();
        var states = new List<bool>();
        EventHandler<bool> record = (_, connected) => states.Add(connected);
        AdbService.Instance.DeviceStateChanged += record;
        Environment.SetEnvironmentVariable("ADB_DEVICE_DIR", Path.Combine(environment.Root, "missing"));
        try
        {
            Assert.False(await AdbService.Instance.RefreshDeviceStateAsync());
        }
        finally
        {
            AdbService.Instance.DeviceStateChanged -= record;
        }

        Assert.Equal([false], states);
        Assert.False(AdbService.Instance.IsDeviceConnected);
        await Assert.ThrowsAsync<InvalidOperationException>(() => AdbService.Instance.GetInstalledPackagesAsync());
    }
}
