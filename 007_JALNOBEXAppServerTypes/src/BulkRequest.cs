namespace JALNOBEX.AppServer.Types
{
    using System.Runtime.Serialization;

    using Newtonsoft.Json;

    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Batch request.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/BatchRequest")]
    public abstract class BulkRequest
    {
        /// <summary>
        /// Gets or sets the request identifier.
        /// </summary>
        [DataMember]
        public string RequestId { get; set; }
    }
}
