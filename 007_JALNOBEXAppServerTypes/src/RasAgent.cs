namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using JALNOBEX.Common.Types;
    using JALNOBEX.WebApi.Attributes;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// RasAgent is considered a Server in the system. (In fact, everything 
    /// that has an end-point is considered a server.)
    /// </summary>
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/RasAgent")]
    [JsonConverter(typeof(WebApiConverter))]
    [HelpInfo("RasAgent is considered a Server in the system. (In fact, everything that has an end-point is considered a server.)")]
    public class RasAgent : Server
    {
        /// <summary>
        /// Gets or sets the type of the server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [EnumSpecificValues(typeof(ServerType), ServerType.RasAgent)]
        public override ServerType ServerType { get; set; }

        /// <summary>
        /// Gets or sets the children id's of this server.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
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
        /// Gets or sets the application server that is the parent of this RasAgent.
        /// </summary>
        [HelpInfo("Parent Application Server's id.")]
        [DataMember]
        [RequestIgnore]
        public Guid AppServerId
        {
            // AppServerId has no field of its own and reads through ParentId. When ParentId is
            // null, reading AppServerId before a parent is set returns Guid.Empty. ParentId is
            // excluded from both request and response, while AppServerId is sent in responses.
            // Serializing a RasAgent with no parent therefore yields Guid.Empty in the response.
            // Callers that need to tell an unset parent from Guid.Empty should check
            // ParentId.HasValue.
            get { return ParentId.GetValueOrDefault(); }
            // The setter always stores a non-null value, so once AppServerId is assigned, even
            // with Guid.Empty, ParentId.HasValue stays true. The two properties share one store:
            // changing either one changes what the other reports, and there is no way to clear the
            // parent through AppServerId.
            set { ParentId = value; }
        }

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
