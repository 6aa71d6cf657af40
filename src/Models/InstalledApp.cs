namespace QSideloader.Models;

/// <summary>
/// A third-party app installed on the headset.
/// </summary>
public class InstalledApp
{
    public string AppName { get; init; } = "";
    public string PackageName { get; init; } = "";
    public string VersionName { get; init; } = "";
    public int VersionCode { get; init; }
    public string DonationStatus { get; set; } = "";
    public bool IsSelected { get; set; }
}
