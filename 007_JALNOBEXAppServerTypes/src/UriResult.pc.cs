using System;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// A single resource URI.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/UriResult")]
    public class UriResult
    {
        /// <summary>
        /// The resource URI.
        /// </summary>
        [DataMember]
        public string Uri { get; set; }
    }
}
