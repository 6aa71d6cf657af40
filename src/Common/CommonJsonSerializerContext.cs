using System.Text.Json;
using System.Text.Json.Serialization;

namespace QSideloader.Common
{
    [JsonSerializable(typeof(UpdateInfo))]
    [JsonSourceGenerationOptions(WriteIndented = true)]
    public partial class CommonJsonSerializerContext : JsonSerializerContext
    {
    }
}
