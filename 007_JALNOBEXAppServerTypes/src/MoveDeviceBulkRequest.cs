namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Move device bulk request.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/MoveDeviceBatchOperation")]
    public class MoveDeviceBulkRequest : BulkRequest
    {
        /// <summary>
        /// Gets or sets the device to be moved
        /// </summary>
        [DataMember]
        public Guid DeviceId { get; set; }

        /// <summary>
        /// Gets or sets the NVR id to move the device to.
        /// </summary>
        [DataMember]
        public Guid TargetNvrId { get; set; }
    }
}
