namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using JALNOBEX.Common.Types;
    using JALNOBEX.WebApi.Attributes;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// NVR is considered a Server in the system. (In fact, everything 
    /// that has an end-point is considered a server.)
    /// </summary>
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/NVR")]
    [JsonConverter(typeof(WebApiConverter))]
    [HelpInfo("NVR is considered a Server in the system. (In fact, everything that has an end-point is considered a server.)")]
    public class NVR : Server
    {
        /// <summary>
        /// Gets or sets the type of the server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [EnumSpecificValues(typeof(ServerType), ServerType.NVR)]
        public override ServerType ServerType { get; set; }

        /// <summary>
        /// Gets or sets the all children of the NVR.
        /// </summary>
        [HelpInfo("The servers ids this NVR has control of.")]
        [DataMember]
        [RequestIgnore]
        public override Guid[] ChildrenIds { get; set; }

        /// <summary>
        /// Gets or sets the provider id of this server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override Guid? ProviderId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this NVR is part of Valnebex Hardware.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public bool ValnebexHardware { get; set; }
    }
}
