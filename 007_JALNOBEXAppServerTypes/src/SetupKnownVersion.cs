namespace JALNOBEX.AppServer.Types
{
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using JALNOBEX.Common.Types;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Represents an entity containing the setup name used for version inspection,
    /// as well as the known version of the setup that matches this result.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/SetupKnownVersion")]
    public class SetupKnownVersion
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        [DataMember]
        public Version Version { get; set; }
    }
}
