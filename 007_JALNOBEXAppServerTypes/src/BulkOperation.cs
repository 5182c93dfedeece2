namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;

    using Newtonsoft.Json;

    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Batch operation.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/BatchOperation")]
    public class BulkOperation<T> where T : BulkRequest
    {
        /// <summary>
        /// Gets or sets the bulk identifier.
        /// </summary>
        [DataMember]
        public Guid BulkId { get; set; }

        /// <summary>
        /// Gets or sets the requests.
        /// </summary>
        [DataMember]
        public T[] Requests { get; set; }
    }
}
