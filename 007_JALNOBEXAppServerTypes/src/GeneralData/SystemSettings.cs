/*
 * Gathers system-wide settings: streaming protocols, VaxSettings, network mode and transport
 * security mode. The last two carry the Version_2 marker. Streaming and Vax are nested objects
 * that stay null until assigned.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.Common.Types.Versioning;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types.GeneralData
{
    [DataContract(Namespace = "http://PritaVio/2013/01/SystemSettings")]
    [JsonConverter(typeof (WebApiConverter))]
    public class SystemSettings
    {
        [DataMember]
        public StreamingSettings Streaming { get; set; }
        [DataMember]
        public VaxSettings Vax { get; set; }

        [Version_2]
        [DataMember]
        public IPMode NetworkMode { get; set; }
        
        [Version_2]
        [DataMember]
        public TransportMode SecurityMode { get; set; }
    }
}
