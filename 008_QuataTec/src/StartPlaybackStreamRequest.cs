using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using Valnebex.Web.Silverlight.Core.DomainModel;

namespace QuataTec
{
    /// <summary>
    /// Request issuing a start playback stream request
    /// </summary>
    class StartPlaybackStreamRequest : BaseRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StartPlaybackStreamRequest()
            : base("start-playback-stream?deviceuri={0}&assistanturi={1}&streamcontext={2}&starttime={3}")
        {
        }
    }
}
