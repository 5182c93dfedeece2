using System;
using System.Linq;
using System.Runtime.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// Holds information about a video streaming related data.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/StreamingInfo")]
    public class StreamingInfo : IHaveSampleObject
    {
        /// <summary>
        /// The id of the Application Server from which to acquire credentials required to make this call.
        /// </summary>
        [HelpInfo("The id of the server from which to acquire credentials needed to stream.")]
        [DataMember]
        public Guid ServerId { get; set; }

        /// <summary>
        /// The UDP Uri related to this stream.
        /// </summary>
        [HelpInfo("Uri to RTSP over UDP.")]
        [DataMember]
        public IGCompatibleMediaUri UdpUri { get; set; }

        /// <summary>
        /// The RTSP Uri related to this stream.
        /// </summary>
        [HelpInfo("Uri to RTSP over TCP.")]
        [DataMember]
        public IGCompatibleMediaUri RtspUri { get; set; }

        /// <summary>
        /// The HTTP Uri related to this stream.
        /// </summary>
        [HelpInfo("Uri to RTSP over HTTP.")]
        [DataMember]
        public IGCompatibleMediaUri HttpUri { get; set; }

        /// <summary>
        /// The HTTPS Uri related to this stream.
        /// </summary>
        [HelpInfo("Uri to RTSP over HTTPS.")]
        [DataMember]
        public IGCompatibleMediaUri HttpsUri { get; set; }

        /// <summary>
        /// Compares all four addresses with ==; true only when every transport address matches the
        /// given set.
        /// </summary>
        public bool IsEqual(JALNOBEX.Common.StreamingUris uris)
        {
            // uris is dereferenced directly, so a null argument throws here.
            return
                uris.udpUri == UdpUri &&
                uris.rtspUri == RtspUri &&
                uris.httpUri == HttpUri &&
                uris.httpsUri == HttpsUri;
        }

        #region IHaveSampleObject Members

        /// <summary>
        /// Sample for the help pages; ServerId is new on every call, so the output is not stable.
        /// </summary>
        public object GetSampleObject()
        {
            // UdpUri uses the rtsp scheme because it is RTSP carried over UDP; there is no
            // separate udp scheme.
            return new StreamingInfo()
            {
                ServerId = Guid.NewGuid(),
                HttpUri = IGCompatibleMediaUri.Parse("http://temp.com"),
                RtspUri = IGCompatibleMediaUri.Parse("rtsp://temp.com"),
                HttpsUri = IGCompatibleMediaUri.Parse("https://temp.com"),
                UdpUri = IGCompatibleMediaUri.Parse("rtsp://temp.com"),
            };
        }

        #endregion
    }
}
