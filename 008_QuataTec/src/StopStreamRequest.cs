using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using Valnebex.Web.Silverlight.Core.DomainModel;

namespace QuataTec
{
    /// <summary>
    /// Request issuing a close live video stream request
    /// </summary>
    class StopStreamRequest : BaseRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StopStreamRequest()
            : base("stop-stream?streamcontext={0}")
        {
        }
    }
}
