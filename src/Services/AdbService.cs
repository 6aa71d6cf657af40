using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using QSideloader.Properties;
using QSideloader.Utilities;

namespace QSideloader.Services;

/// <summary>
/// The headset, reached through the adb command line (Settings.AdbPath).
/// </summary>
public class AdbService
{
    private const string ObbPath = "/sdcard/Android/obb/";
    private const string AccountTokenPath = "/data/system_ce/0/accounts_ce.db";
    private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(3);

    public static AdbService Instance { get; } = new();

    /// <summary>Serial of the device in use: the first one in state "device".</summary>
    public string? DeviceSerial { get; private set; }

    public bool IsDeviceConnected => DeviceSerial is not null;

    /// <summary>Raised, off the UI thread, when a device comes (true) or goes (false).</summary>
    public event EventHandler<bool>? DeviceStateChanged;

    /// <summary>Polls <c>adb devices</c> every few seconds for as long as the program runs.</summary>
    public async void StartPolling()
    {
        while (true)
        {
            try
            {
                await RefreshDeviceStateAsync();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }

            await Task.Delay(PollInterval);
        }
    }

    public async Task<bool> RefreshDeviceStateAsync()
    {
        string? serial = null;
        try
        {
            var output = await ProcessRunner.RunAsync(Settings.Instance.AdbPath, ["devices"]);
            serial = output.Split('\n').Skip(1).Select(line => line.Trim().Split('\t'))
                .FirstOrDefault(fields => fields is [_, "device"])?[0];
        }
        finally
        {
            if (serial != DeviceSerial)
            {
                DeviceSerial = serial;
                DeviceStateChanged?.Invoke(this, serial is not null);
            }
        }

        return serial is not null;
    }

    private Task<string> RunOnDeviceAsync(params string[] arguments)
    {
        if (DeviceSerial is null)
            throw new InvalidOperationException(Resources.NoDeviceConnection);
        return ProcessRunner.RunAsync(Settings.Instance.AdbPath, ["-s", DeviceSerial, .. arguments]);
    }

    /// <summary>Installed third-party packages with their version codes.</summary>
    public async Task<Dictionary<string, int>> GetInstalledPackagesAsync()
    {
        var output = await RunOnDeviceAsync("shell", "pm", "list", "packages", "-3", "--show-versioncode");
        var packages = new Dictionary<string, int>();
        foreach (var line in output.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            // package:com.example.app versionCode:123
            var fields = line.Split(' ');
            if (fields is [var package, var versionCode] && package.StartsWith("package:"))
                packages[package["package:".Length..]] = int.Parse(versionCode["versionCode:".Length..]);
        }

        return packages;
    }

    public async Task<string> GetVersionNameAsync(string package)
    {
        var output = await RunOnDeviceAsync("shell", "dumpsys", "package", package);
        var line = output.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("versionName="));
        return line?["versionName=".Length..] ?? "";
    }

    /// <summary>Installs a release folder: each .apk, then each OBB subfolder pushed to /sdcard/Android/obb/.</summary>
    public async Task InstallAsync(string releaseFolder)
    {
        foreach (var apk in Directory.GetFiles(releaseFolder, "*.apk"))
            await RunOnDeviceAsync("install", "-r", apk);
        foreach (var obbFolder in Directory.GetDirectories(releaseFolder))
            await RunOnDeviceAsync("push", obbFolder, ObbPath);
    }

    /// <summary>Pulls an app's apk as &lt;package&gt;.apk, and its OBB folder when it has one, into a local folder.</summary>
    public async Task PullAppAsync(string package, string destination)
    {
        var apkPath = (await RunOnDeviceAsync("shell", "pm", "path", package)).Trim()["package:".Length..];
        await RunOnDeviceAsync("pull", apkPath, Path.Combine(destination, package + ".apk"));
        try
        {
            await RunOnDeviceAsync("shell", "ls", ObbPath + package);
        }
        catch (InvalidOperationException)
        {
            return; // the app has no OBB folder
        }

        await RunOnDeviceAsync("pull", ObbPath + package, destination);
    }

    /// <summary>Pulls the account token file to a local path.</summary>
    public Task PullAccountTokenAsync(string destinationFile) =>
        RunOnDeviceAsync("pull", AccountTokenPath, destinationFile);
}
