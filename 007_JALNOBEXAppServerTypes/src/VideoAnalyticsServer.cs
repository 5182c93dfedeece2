namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;

    using Newtonsoft.Json;

    using JALNOBEX.Common.Types;
    using JALNOBEX.WebApi.Converters;

    using VideoAnalytics;


    /// <summary>
    /// 動画解析サーバー
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/VideoAnalyticsServerCreation")]
    public class VideoAnalyticsServer
    {
        /// <summary>
        /// Gets or sets the server identifier.
        /// </summary>
        [RequestIgnore]
        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the network address.
        /// </summary>
        [DataMember]
        public EndPoint EndPoint { get; set; }

        /// <summary>
        /// Gets or sets the credentials used to log in to the server.
        /// </summary>
        [DataMember]
        public Credentials Credentials { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to auto-login or not
        /// </summary>
        [DataMember]
        public bool AutoLogin { get; set; }

        /// <summary>
        /// Gets or sets the analytic sources this server tracks (automatically found).
        /// </summary>
        /// <value>The analytic sources.</value>
        [RequestIgnore]
        [DataMember]
        public AnalyticsChannel[] VideoSources { get; set; }
    }
}
