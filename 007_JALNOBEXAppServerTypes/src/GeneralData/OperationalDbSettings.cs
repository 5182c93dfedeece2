/*
 * Holds two limits for the operational database: a maximum file size in megabytes, as a long, and
 * how many days audit records are kept.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.GeneralData
{
    [DataContract(Namespace = "http://PritaVio/2013/01/OperationalDbSettings")]
    [JsonConverter(typeof (WebApiConverter))]
    public class OperationalDbSettings
    {
        [DataMember]
        public long MaxFileSizeMB { get; set; }

        [DataMember]
        public int AuditRetentionDays { get; set; }

    }
}
