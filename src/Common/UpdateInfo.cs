namespace QSideloader.Common;

/// <summary>
/// The version and changelog that an app update carries.
/// </summary>
public class UpdateInfo
{
    public string Version { get; set; } = "";
    public string Changelog { get; set; } = "";
}
