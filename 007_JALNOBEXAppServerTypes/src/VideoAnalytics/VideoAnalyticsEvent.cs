/*
 * Describes one analytics event by numeric ids for the event, its sensor and its type, plus the
 * Guid of its VMS source. The numbers are zero and the Guid is Guid.Empty until set.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.VideoAnalytics
{
    [DataContract(Namespace = "http://PritaVio/2013/01/VideoAnalyticsEvent")]
    [JsonConverter(typeof (WebApiConverter))]
    public class VideoAnalyticsEvent
    {
        [DataMember]
        public uint EventId { get; set; }
        [DataMember]
        public uint SensorId { get; set; }
        [DataMember]
        public uint EventType { get; set; }
        [DataMember]
        public Guid VmsSourceId { get; set; }
    }
}
