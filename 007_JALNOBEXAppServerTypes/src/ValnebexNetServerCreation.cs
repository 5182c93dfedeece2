using System.Runtime.Serialization;

using Newtonsoft.Json;

using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// The creation entity for a Valnebex Net device
    /// </summary>
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/ValnebexNetServerCreation")]
    public class ValnebexNetServerCreation : ManualServerCreation
    {
        /// <summary>
        /// Sets the group name
        /// </summary>
        [DataMember]
        public string Group { get; set; }
    }
}
