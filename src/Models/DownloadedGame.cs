namespace QSideloader.Models;

/// <summary>
/// A release folder in DownloadsLocation.
/// </summary>
public class DownloadedGame : Game
{
    public string Folder { get; init; } = "";

    /// <summary>The newest version code of this package in the game list; null when the list does not know the release.</summary>
    public int? LatestVersionCode { get; init; }

    public bool IsUpdateAvailable => LatestVersionCode > VersionCode;
}
