/*
 * One image entry with an id, a numeric state and a url; the DataMember Order values fix the
 * serialized member order.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/ImageItem")]
    public class ImageItem
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public long State { get; set; }

        /// <summary>
        /// The lowercase property name is kept as the serialized member name.
        /// </summary>
        [DataMember(Order = 3)]
        public string url { get; set; }
    }
}
