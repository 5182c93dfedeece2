/*
 * Wraps an array of FeaturePermission entries so a whole permission table travels as one
 * serialized object.
 */
using System.Runtime.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/FeaturePermissionsTable")]
    public class FeaturePermissionsTable
    {
        /// <summary>
        /// Null unless assigned; nothing here checks the entries for duplicate feature ids.
        /// </summary>
        [DataMember]
        public FeaturePermission[] Features { get; set; }
    }
}
