/*
 * Describes a user group by name and description, lists its members and authorization roles by id,
 * and links it to one authentication service.
 */
using System;
using System.Runtime.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using System.ComponentModel;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// User group data transfer object
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/UserGroup")]
    [JsonConverter(typeof(WebApiConverter))]
    public class UserGroup
    {
        /// <summary>
        /// Virtual, as in User, so that a subclass can override it.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        public virtual Guid Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Holds ids only and is null unless assigned.
        /// </summary>
        [DataMember]
        public Guid[] UserIds { get; set; }

        [DataMember]
        public Guid[] AuthorizationRoleIds { get; set; }

        /// <summary>
        /// This is not nullable, so an unset value is Guid.Empty.
        /// </summary>
        [DataMember]
        public Guid AuthenticationServiceId { get; set; }

        /// <summary>
        /// Meant for read only!
        /// </summary>
        [DataMember]
        [RequestIgnore]
        public Boolean? NotInActiveDirectory { get; set; }
    }
}
