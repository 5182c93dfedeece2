namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// To copy the resource.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/CopyResource")]
    public class CopyResource : CopyResourceBulkOperation
    {
        /// <summary>
        /// Gets or sets the source resource identifier.
        /// </summary>
        [DataMember]
        public Guid SourceId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the stream and recording 
        /// settings should be copied from the source to the targets.
        /// <para>If you do not wish to copy the contents of the resource 
        /// (image or recordings), then set this to true.</para>
        /// </summary>
        [DataMember]
        public bool CopyStreamAndRecording { get; set; }
    }
}
