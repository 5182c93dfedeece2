/*
 * Names one piece of media to export: a resource, a time range given in UTC, and whether the video
 * mask is left out.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.ExportMedia
{
    [DataContract(Namespace = "http://PritaVio/2013/01/ExportMediaItem")]
    [JsonConverter(typeof (WebApiConverter))]
    public class ExportMediaItem
    {
        /// <summary>
        /// Copies all four properties one by one. They are all value types, so the copy shares
        /// nothing with other. A null other throws NullReferenceException.
        /// </summary>
        public ExportMediaItem(ExportMediaItem other)
        {
            ResourceId = other.ResourceId;
            Start = other.Start;
            End = other.End;
            RemoveMask = other.RemoveMask;
        }

        /// <summary>
        /// Kept alongside the copy constructor so that serializers and object initializers can
        /// still create an empty item.
        /// </summary>
        public ExportMediaItem()
        {
        }

        [HelpInfoAttribute("Video/Audio resource id.")]
        [DataMember]
        public System.Guid ResourceId { get; set; }

        [HelpInfoAttribute("Start time (UTC).")]
        [DataMember]
        public System.DateTime Start { get; set; }

        [HelpInfoAttribute("End time (UTC).")]
        [DataMember]
        public System.DateTime End { get; set; }

        [HelpInfoAttribute("Exclude video mask.")]
        [DataMember]
        public bool RemoveMask { get; set; }
    }
}
