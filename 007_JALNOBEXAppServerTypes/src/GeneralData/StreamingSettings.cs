/*
 * Chooses a CommunicationProtocol separately for live viewing and for playback, so the two can
 * differ. Both stay at the enum's zero value until set.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Net;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types.GeneralData
{
    [DataContract(Namespace = "http://PritaVio/2013/01/StreamingSettings")]
    [JsonConverter(typeof (WebApiConverter))]
    public class StreamingSettings
    {
        [DataMember]
        public CommunicationProtocol Live { get; set; }

        [DataMember]
        public CommunicationProtocol Playback { get; set; }
    }
}
