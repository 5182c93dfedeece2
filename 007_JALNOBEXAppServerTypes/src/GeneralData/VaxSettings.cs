/*
 * Holds a single flag, Hide, which SystemSettings nests as its Vax member. It is false unless set.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.Common.Types.Versioning;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types.GeneralData
{
    [DataContract(Namespace = "http://PritaVio/2013/01/VaxSettings")]
    [JsonConverter(typeof (WebApiConverter))]
    public class VaxSettings
    {
        [DataMember]
        public bool Hide { get; set; }
    }
}
