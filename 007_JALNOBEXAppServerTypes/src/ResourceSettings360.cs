/*
 * Carries one token for a 360 preset or preset tour. Its DataContract gives no namespace, so the
 * default namespace derived from the CLR namespace applies.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;



namespace JALNOBEX.AppServer.Types
{
    [DataContract]
    [JsonConverter(typeof(WebApiConverter))]
    public class ResourceSettings360
    {
        [HelpInfoAttribute("The token of the 360 preset or preset tour.")]
        [DataMember]
        public string Token { get; set; }
     }
}
