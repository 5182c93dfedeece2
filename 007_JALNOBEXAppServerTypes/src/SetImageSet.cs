/*
 * Holds only a Name, whose DataMember Order 1 makes it the single serialized member.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/SetImageSet")]
    public class SetImageSet
    {
        [DataMember(Order = 1)]
        public string Name { get; set; }
    }

}
