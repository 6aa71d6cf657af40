using System.Text.Json;
using QSideloader.Common;

namespace QSideloader.Tests;

public class CommonJsonSerializerContextTests
{
    [Fact]
    public void UpdateInfo_WrittenAndReadBack_KeepsItsValues()
    {
        var info = new UpdateInfo { Version = "1.4.2", Changelog = "Fixed installs\nFaster lists" };

        var json = JsonSerializer.Serialize(info, CommonJsonSerializerContext.Default.UpdateInfo);
        var read = JsonSerializer.Deserialize(json, CommonJsonSerializerContext.Default.UpdateInfo);

        Assert.Equal(info.Version, read!.Version);
        Assert.Equal(info.Changelog, read.Changelog);
    }
}
