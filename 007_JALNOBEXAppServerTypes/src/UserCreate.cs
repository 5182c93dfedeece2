/*
 * User variant used for account creation, which re-declares Id as an override under its own
 * DataContract namespace.
 */
using System;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// Account data transfer object
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/UserCreate")]
    [JsonConverter(typeof(WebApiConverter))]
    public class UserCreate : User
    {
        /// <summary>
        /// The override only re-applies DataMember and RequestIgnore and stays a plain
        /// auto-property.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        public override Guid Id { get; set; }
    }
}
