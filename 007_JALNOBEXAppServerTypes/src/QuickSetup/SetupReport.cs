/*
 * Sums up a whole setup run: the errors raised for the application server, one ServerReport per
 * server, and whether the application server's IP changed.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.Common.Types.Discovery;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types.QuickSetup
{
    [DataContract(Namespace = "http://PritaVio/2013/01/SetupReport")]
    [JsonConverter(typeof (WebApiConverter))]
    public class SetupReport
    {
        [DataMember]
        public string[] ApplicationServerErrors { get; set; }
        [DataMember]
        public ServerReport[] Servers { get; set; }
        [DataMember]
        public bool ApplicationServerIpChanged { get; set; }
    }
}
