using Avalonia;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using QSideloader.Services;
using ReactiveUI.Avalonia;

[assembly: AvaloniaTestApplication(typeof(QSideloader.Tests.TestEnvironment))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QSideloader.Tests;

/// <summary>
/// A fresh copy of the stand-in mirror and headset in a temporary folder, with empty downloads and upload
/// folders, and the program's settings pointed at them. The stand-in adb works on the copied device folder.
/// </summary>
public sealed class TestEnvironment : IDisposable
{
    private static readonly string Stubs = FindStubs();

    private TestEnvironment()
    {
        Environment.CurrentDirectory = Root;
        CopyFolder(Path.Combine(Stubs, "mirror"), Mirror);
        CopyFolder(Path.Combine(Stubs, "device"), Device);
        Environment.SetEnvironmentVariable("ADB_DEVICE_DIR", Device);
        var settings = Settings.Instance;
        settings.AdbPath = Path.Combine(Stubs, "adb");
        settings.MirrorRemote = Mirror;
        settings.UploadRemote = Uploads;
        settings.DownloadsLocation = Downloads;
        settings.IgnoredPackages = new List<string>();
        settings.DonatedPackages = new Dictionary<string, int>();
    }

    public string Root { get; } = Directory.CreateTempSubdirectory("qsideloader-tests").FullName;
    public string Mirror => Path.Combine(Root, "mirror");
    public string Device => Path.Combine(Root, "device");
    public string Downloads => Path.Combine(Root, "downloads");
    public string Uploads => Path.Combine(Root, "uploads");

    /// <summary>Builds the environment and connects the stand-in headset.</summary>
    public static async Task<TestEnvironment> StartAsync()
    {
        var environment = new TestEnvironment();
        Assert.True(await AdbService.Instance.RefreshDeviceStateAsync());
        return environment;
    }

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions()).UseReactiveUI(_ => { });

    /// <summary>Copies a release folder of the mirror into the downloads folder, as a download would.</summary>
    public string AddDownload(string releaseName)
    {
        var folder = Path.Combine(Downloads, releaseName);
        CopyFolder(Path.Combine(Mirror, releaseName), folder);
        return folder;
    }

    public static void CopyFolder(string source, string destination)
    {
        Directory.CreateDirectory(destination);
        foreach (var file in Directory.GetFiles(source))
            File.Copy(file, Path.Combine(destination, Path.GetFileName(file)));
        foreach (var folder in Directory.GetDirectories(source))
            CopyFolder(folder, Path.Combine(destination, Path.GetFileName(folder)));
    }

    private static string FindStubs()
    {
        for (var folder = AppContext.BaseDirectory; folder is not null; folder = Path.GetDirectoryName(folder))
            if (File.Exists(Path.Combine(folder, "stubs", "adb")))
                return Path.Combine(folder, "stubs");
        throw new DirectoryNotFoundException("stubs/adb not found above " + AppContext.BaseDirectory);
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = AppContext.BaseDirectory;
        Directory.Delete(Root, true);
    }
}
