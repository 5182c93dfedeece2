namespace JALNOBEX.AppServer.Types
{
    using System.Runtime.Serialization;

    using Newtonsoft.Json;

    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Active directory user group.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/ActiveDirectoryUserGroup")]
    public class ActiveDirectoryUserGroup
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [DataMember]
        public string Description { get; set; }
    }
}
