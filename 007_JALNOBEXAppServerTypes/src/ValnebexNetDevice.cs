namespace JALNOBEX.AppServer.Types
{
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using JALNOBEX.WebApi.Attributes;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// ValnebexNetDevice is considered a Server in the system. (In fact, everything 
    /// that has an end-point is considered a server.)
    /// </summary>
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/ValnebexNetDevice")]
    [JsonConverter(typeof(WebApiConverter))]
    [HelpInfo("ValnebexNetDevice is considered a Server in the system. (In fact, everything that has an end-point is considered a server.)")]
    public class ValnebexNetDevice : Device
    {
        /// <summary>
        /// Gets or sets the special Valnebex Net group.
        /// </summary>
        [DataMember]
        public string Group { get; set; }
    }
}
