namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// To copy the resource. For backward compatibility only.
    /// </summary>
    [Obsolete("For CopyResource api backward compatibility (Targets renamed to Requests in the new bulk requests)")]
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/BatchOperation")]
    public class CopyResourceBulkOperation
    {
        /// <summary>
        /// Gets or sets the bulk identifier.
        /// </summary>
        [DataMember]
        public Guid BulkId { get; set; }

        /// <summary>
        /// Gets or sets the object containing information about the resource to copy to.
        /// </summary>
        [DataMember]
        public TargetBulkRequest[] Targets { get; set; }
    }
}
