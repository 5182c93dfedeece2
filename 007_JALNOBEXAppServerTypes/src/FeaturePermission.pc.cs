/*
 * Pairs a feature, named by both id and name, with the permission kind that applies to it;
 * FeaturePermissionsTable holds an array of these.
 */
using System;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/FeaturePermission")]
    public class FeaturePermission
    {
        [DataMember]
        public Guid FeatureId { get; set; }

        [DataMember]
        public string FeatureName { get; set; }

        /// <summary>
        /// When unset, this holds the enum's zero value.
        /// </summary>
        [DataMember]
        public FeaturePermissionKind Permission { get; set; }
    }
}
