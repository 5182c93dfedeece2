using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using Valnebex.Web.Silverlight.Core.DomainModel;

namespace QuataTec
{
    /// <summary>
    /// Request issuing a start live audio stream request
    /// </summary>
    class StartLiveAudioStreamRequest : BaseRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StartLiveAudioStreamRequest()
            : base("start-live-audio-stream?uri={0}&miccontext={1}")
        {
        }
    }
}
