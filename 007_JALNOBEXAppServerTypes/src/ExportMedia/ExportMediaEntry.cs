/*
 * Wraps one export item together with two values for internal use, an id and an index within a
 * multi-item export. Those two carry RequestIgnore and ResponseIgnore markers, and Item is the
 * only member marked DataMember.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types.ExportMedia
{
    [JsonConverter(typeof (WebApiConverter))]
    public class ExportMediaEntry
    {
        /// <summary>
        /// Used for internal management.
        /// </summary>
        [RequestIgnore]
        [ResponseIgnore]
        public string InternalId { get; set; }
        [System.Runtime.Serialization.DataMember]
        public ExportMediaItem Item { get; set; }
        /// <summary>
        /// Used for internal management.
        /// </summary>
        [RequestIgnore]
        [ResponseIgnore]
        public int MultiItemIndex { get; set; }
    }
}
