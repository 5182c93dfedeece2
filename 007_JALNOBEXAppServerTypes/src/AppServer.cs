namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using JALNOBEX.Common.Types;
    using JALNOBEX.WebApi.Attributes;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// AppServer is considered a Server in the system. (In fact, everything 
    /// that has an end-point is considered a server.)
    /// </summary>
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/AppServer")]
    [JsonConverter(typeof(WebApiConverter))]
    [HelpInfo("AppServer is considered a Server in the system. (In fact, everything that has an end-point is considered a server.)")]
    public class AppServer : Server
    {
        /// <summary>
        /// Gets or sets the type of the server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [EnumSpecificValues(typeof(ServerType), ServerType.AppServer)]
        public override ServerType ServerType { get; set; }

        /// <summary>
        /// Gets or sets the children id's of this server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        public override Guid[] ChildrenIds { get; set; }

        /// <summary>
        /// Gets or sets the credentials for this server. They uniquely identify the server in the system, and thus need to be unique.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override Credentials Credentials { get; set; }

        /// <summary>
        /// Gets or sets the mac address of the server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override string MacAddress { get; set; }

        /// <summary>
        /// Gets or sets the vendor for this server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override string Vendor { get; set; }

        /// <summary>
        /// Gets or sets the version of the server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override string Version { get; set; }

        /// <summary>
        /// Gets or sets the model name for this server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override string Model { get; set; }

        /// <summary>
        /// Gets or sets the parent server id of this server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override Guid? ParentId { get; set; }

        /// <summary>
        /// Gets or sets the provider id of this server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override Guid? ProviderId { get; set; }

        /// <summary>
        /// Gets or sets the server properties.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override ServerProperties Properties { get; set; }

        /// <summary>
        /// Gets or sets the server sub type.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override ServerSubType ServerSubType { get; set; }

        /// <summary>
        /// Gets or sets the server type (primary, rnvr, etc).
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override RedundantType RedundantType { get; set; }

        /// <summary>
        /// Gets or sets the event state for this server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override EventState State { get; set; }

        /// <summary>
        /// Gets or sets the error code for this server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override int[] Errors { get; set; }
    }
}
