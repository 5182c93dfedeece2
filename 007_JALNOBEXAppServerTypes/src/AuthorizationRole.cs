namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;

    using Newtonsoft.Json;

    using JALNOBEX.WebApi.Attributes;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Authorization role.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/AuthorizationRole")]
    public class AuthorizationRole
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [RequestIgnore]
        [DataMember]
        public virtual Guid Id { get; set; }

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

        /// <summary>
        /// Gets or sets a flag indicating whether this permission is fixed. If this is true, then this permission cannot be deleted.
        /// </summary>
        [RequestIgnore]
        [DataMember]
        public bool Fixed { get; set; }

        /// <summary>
        /// Gets or sets the feature permission.
        /// </summary>
        [DataMember]
        public FeaturePermission[] FeaturePermission { get; set; }

        /// <summary>
        /// Gets or sets the resource permission.
        /// </summary>
        [DataMember]
        public ResourcePermission[] ResourcePermission { get; set; }

        /// <summary>
        /// Gets or sets the user id's that should be included in this role.
        /// </summary>
        [DataMember]
        public Guid[] UserIds { get; set; }


        /// <summary>
        /// Gets or sets the user groups containing the users that should be included in this role.
        /// </summary>
        [DataMember]
        public Guid[] UserGroupIds { get; set; }
    }
}
