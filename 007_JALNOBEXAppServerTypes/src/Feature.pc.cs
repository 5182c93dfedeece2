/*
 * Carries a feature's id, name and description between the server and API clients, serialized by
 * DataContractSerializer under its own namespace and by WebApiConverter for JSON.
 */
using System;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using System.ComponentModel;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/Feature")]
    public class Feature
    {
        /// <summary>
        /// Feature id.
        /// </summary>
        [DataMember]
        public Guid  Id { get; set; }

        /// <summary>
        /// Feature name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// No default is set, so this stays null unless assigned.
        /// </summary>
        [DataMember]
        public string Description { get; set; }
    }
}
