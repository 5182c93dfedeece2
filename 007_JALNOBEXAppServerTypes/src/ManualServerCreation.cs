using System.Runtime.Serialization;

using Newtonsoft.Json;

using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// The creation entity for a server that is added by hand, not found by discovery
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/ManualServerCreation")]
    public class ManualServerCreation : ServerCreation
    {
    }
}
