using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.VideoAnalytics
{
    /// <summary>
    /// Maps an analytics sensor to the stream it uses.
    /// </summary>
    [DataContract(Namespace = "http://PritaVio/2013/01/AnalyticsChannel")]
    [JsonConverter(typeof (WebApiConverter))]
    public class AnalyticsChannel
    {
        [DataMember]
        public uint SensorId { get; set; }
        /// <summary>
        /// The source ID of the stream profile of the video analytics (resource type: <seealso cref="ResourceType.AnalyticStream"/>)
        /// </summary>
        [DataMember]
        public Guid SourceId { get; set; }

        /// <summary>
        /// Decides whether this channel's results can be searched.
        /// </summary>
        [DataMember]
        public bool SearchEnabled { get; set; }
    }
}
