/*
 * Carries an array of string keys as the reply listing external event keys. The array is null
 * unless it is set and may be empty.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types.ExternalEvent
{
    [DataContract(Namespace = "http://PritaVio/2013/01/ExternalEventKeysResponse")]
    [JsonConverter(typeof (WebApiConverter))]
    [HelpInfoAttribute("This is the list of keys for external event.")]
    public class ExternalEventKeysResponse
    {
        [DataMember]
        [HelpInfoAttribute("Total external events counter.")]
        public string[] Keys { get; set; }
    }
}
