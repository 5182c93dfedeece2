namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;

    using Newtonsoft.Json;

    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Where the stream is stored.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/StorageProperties")]
    public class StorageProperties
    {
        /// <summary>
        /// Gets or sets the expected retention.
        /// </summary>
        [DataMember]
        public TimeSpan ExpectedRetention { get; set; }
    }
}
