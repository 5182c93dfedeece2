namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using JALNOBEX.Common;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Bookmark request
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/BookmarkRequest")]
    public class BookmarkRequest
    {
        /// <summary>
        /// Gets or sets the source to bookmark.
        /// </summary>
        [DataMember]
        public Guid SourceId { get; set; }

        /// <summary>
        /// Gets or sets the type of the source to bookmark.
        /// </summary>
        [DataMember]
        public SourceType SourceType { get; set; }

        /// <summary>
        /// Gets or sets a custom description or comments to be associated with the bookmark.
        /// </summary>
        [DataMember]
        public string Description { get; set; }
    }
}
