namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;

    using Newtonsoft.Json;

    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Audit entry.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/AuditEntry")]
    public class AuditEntry
    {
        /// <summary>
        /// Gets or sets the time this audit entry occurred.
        /// </summary>
        [DataMember]
        public DateTime Time { get; set; }

        /// <summary>
        /// Gets or sets the user name that caused this entry.
        /// </summary>
        [DataMember]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the client ip that caused this entry.
        /// </summary>
        [DataMember]
        public string ClientIP { get; set; }

        /// <summary>
        /// Gets or sets the http method name that caused this entry.
        /// </summary>
        [DataMember]
        public string HttpMethod { get; set; }

        /// <summary>
        /// Gets or sets the http route that caused this entry.
        /// </summary>
        [DataMember]
        public string Route { get; set; }

        /// <summary>
        /// Gets or sets the action name that caused this entry.
        /// </summary>
        [DataMember]
        public string ActionName { get; set; }

        /// <summary>
        /// Gets or sets the entity type of the entity being created/modified/removed.
        /// </summary>
        [DataMember]
        public string EntityType { get; set; }

        /// <summary>
        /// Gets or sets the entity ID of the entity being created/modified/removed.
        /// </summary>
        [DataMember]
        public string EntityId { get; set; }

        /// <summary>
        /// Gets or sets the arguments that were used.
        /// </summary>
        [DataMember]
        public string Arguments { get; set; }
    }
}
