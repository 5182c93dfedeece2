using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using Valnebex.Web.Silverlight.Core.DomainModel;

namespace QuataTec
{
    /// <summary>
    /// Request issuing a start live video stream request
    /// </summary>
    class StartLiveVideoStreamRequest : BaseRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StartLiveVideoStreamRequest()
            : base("start-live-video-stream?uri={0}&quality={1}&mode={2}&fps={3}&cameracontext={4}")
        {
        }
    }
}
