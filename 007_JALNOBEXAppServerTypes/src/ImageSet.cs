/*
 * A named group of image entries, nesting ImageItem objects in Items; the Order values fix the
 * serialized member order.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/ImageSet")]
    public class ImageSet
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public string Name { get; set; }

        /// <summary>
        /// Defaults to null until assigned; nothing here requires any items.
        /// </summary>
        [DataMember(Order = 3)]
        public ImageItem[] Items { get; set; }
    }
}
