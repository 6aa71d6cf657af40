using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using QSideloader.Models;
using QSideloader.Utilities;

namespace QSideloader.Services;

/// <summary>
/// The mirror and the upload target, reached through rclone (Settings.RclonePath).
/// </summary>
public class DownloaderService
{
    /// <summary>Local folder that the mirror's thumbnails are copied into.</summary>
    public static readonly string ThumbnailsFolder = Path.GetFullPath("thumbnails");

    public static DownloaderService Instance { get; } = new();

    /// <summary>Joins a path under an rclone remote ("remote:" or a plain folder).</summary>
    private static string RemotePath(string remote, string path) =>
        remote.EndsWith(':') || remote.EndsWith('/') ? remote + path : remote + "/" + path;

    private static Task<string> RunRcloneAsync(params string[] arguments) =>
        ProcessRunner.RunAsync(Settings.Instance.RclonePath, arguments);

    /// <summary>
    /// Reads the mirror's GameList.txt: a header line, then
    /// Game Name;Release Name;Package Name;Version Code;Last Updated;Size (MB).
    /// </summary>
    public async Task<List<Game>> GetGameListAsync()
    {
        var text = await RunRcloneAsync("cat", RemotePath(Settings.Instance.MirrorRemote, "GameList.txt"));
        return text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Skip(1)
            .Select(line => line.Split(';'))
            .Select(fields => new Game
            {
                GameName = fields[0],
                ReleaseName = fields[1],
                PackageName = fields[2],
                VersionCode = int.Parse(fields[3], CultureInfo.InvariantCulture),
                LastUpdated = fields[4],
                GameSize = int.Parse(fields[5], CultureInfo.InvariantCulture)
            }).ToList();
    }

    /// <summary>Copies the games' thumbnails (thumbnails/&lt;Package Name&gt;.jpg) and sets their ThumbnailPath.</summary>
    public async Task DownloadThumbnailsAsync(IEnumerable<Game> games)
    {
        await RunRcloneAsync("copy", RemotePath(Settings.Instance.MirrorRemote, "thumbnails"), ThumbnailsFolder);
        foreach (var game in games)
        {
            var path = Path.Combine(ThumbnailsFolder, game.PackageName + ".jpg");
            game.ThumbnailPath = File.Exists(path) ? path : null;
        }
    }

    /// <summary>Downloads a release folder into DownloadsLocation and returns the local folder.</summary>
    public async Task<string> DownloadAsync(Game game)
    {
        var destination = Path.GetFullPath(Path.Combine(Settings.Instance.DownloadsLocation, game.ReleaseName));
        await RunRcloneAsync("copy", RemotePath(Settings.Instance.MirrorRemote, game.ReleaseName + "/"), destination);
        return destination;
    }

    /// <summary>Uploads a file to UploadRemote.</summary>
    public Task UploadAsync(string file) => RunRcloneAsync("copy", file, Settings.Instance.UploadRemote);
}
