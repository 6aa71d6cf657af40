using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace QSideloader.Services;

/// <summary>
/// The program's settings, kept in settings.json in the working directory.
/// Remotes are rclone paths: a remote of the user's rclone config, or a plain folder.
/// </summary>
public class Settings
{
    private const string FileName = "settings.json";

    public static Settings Instance { get; } = Load();

    public string AdbPath { get; set; } = "adb";
    public string RclonePath { get; set; } = "rclone";
    public string MirrorRemote { get; set; } = "mirror:";
    public string UploadRemote { get; set; } = "upload:";
    public string DownloadsLocation { get; set; } = "downloads";
    public List<string> IgnoredPackages { get; set; } = new();

    /// <summary>Package name -> the version code that was donated.</summary>
    public Dictionary<string, int> DonatedPackages { get; set; } = new();

    private static Settings Load() =>
        File.Exists(FileName) ? JsonSerializer.Deserialize<Settings>(File.ReadAllText(FileName)) ?? new Settings() : new Settings();

    public void Save() =>
        File.WriteAllText(FileName, JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true }));
}
