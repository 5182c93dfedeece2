/*
 * Account data for the user API: identity, credentials, names, password policy, dates, contacts,
 * and the ids of the groups and roles linked to the account. Every property except
 * PasswordUpdateDate is a DataMember, and UserCreate derives from this class and overrides Id.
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
    /// Account data transfer object
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/User")]
    [JsonConverter(typeof(WebApiConverter))]
    public class User
    {
        /// <summary>
        /// Virtual so that UserCreate can override it with its own attributes.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        public virtual Guid Id { get; set; }

        [DataMember]
        public Credentials Credentials { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Nullable, so null leaves this date unset.
        /// </summary>
        [DataMember]
        public DateTime? AccountExpirationDate { get; set; }

        [DataMember]
        public Int64? PasswordChangePeriod { get; set; }

        /// <summary>
        /// This lacks DataMember, so DataContractSerializer leaves it out of the serialized
        /// contract.
        /// </summary>
        [RequestIgnore]
        [ResponseIgnore]
        public DateTime? PasswordUpdateDate { get; set; }

        [DataMember]
        public Boolean? PasswordMustChange { get; set; }

        [DataMember]
        [RequestIgnore]
        public DateTime UpdateDate { get; set; }

        [DataMember]
        [RequestIgnore]
        public DateTime CreationDate { get; set; }

        [DataMember]
        public Contact[] Contacts { get; set; }

        /// <summary>
        /// Holds ids only, not group objects, and is null unless assigned.
        /// </summary>
        [DataMember]
        public Guid[] UserGroupIds { get; set; }

        [DataMember]
        public Guid[] AuthorizationRoleIds { get; set; }
    }
}
