using System.Runtime.Serialization;

using Newtonsoft.Json;

using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// The creation entity for a server: what a request that adds a device sends, the members of
    /// Server that a request may set.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/ServerCreation")]
    public class ServerCreation
    {
        /// <summary>
        /// Sets the server name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Sets the server end-point
        /// </summary>
        [DataMember]
        public EndPoint EndPoint { get; set; }

        /// <summary>
        /// Sets the server credentials
        /// </summary>
        [DataMember]
        public Credentials Credentials { get; set; }
    }
}
