/*
 * Carries one ErrorCodes value, which its help text describes as the last error code, as the reply
 * about external event errors.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Errors;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.ExternalEvent
{
    [DataContract(Namespace = "http://PritaVio/2013/01/ExternalEventLastError")]
    [JsonConverter(typeof (WebApiConverter))]
    [HelpInfoAttribute("This is the last error information.")]
    public class ExternalEventErrorInfoResponse 
    {
        [DataMember]
        [HelpInfoAttribute("Last error code.")]
        public ErrorCodes ErrorCode { get; set; }
    }
}
