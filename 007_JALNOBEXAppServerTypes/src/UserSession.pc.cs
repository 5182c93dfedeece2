using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// User session information.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/UserSession")]
    public class UserSession
    {
        /// <summary>
        /// The id of the user session.
        /// </summary>
        [DataMember]
        public long Id { get; set; }

        /// <summary>
        /// The user name for this session.
        /// </summary>
        [DataMember]
        public string User { get; set; }
    }
}
