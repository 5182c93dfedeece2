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
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/TargetBatchRequest")]
    public class TargetBulkRequest : BulkRequest
    {
        /// <summary>
        /// Gets or sets the target resource identifier.
        /// </summary>
        [DataMember]
        public Guid TargetId { get; set; }
    }
}
