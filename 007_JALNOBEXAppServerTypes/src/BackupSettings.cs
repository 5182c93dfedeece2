/*
 * Carries the backup configuration exchanged through the web API: an optional extra target path,
 * plus a schedule given both as a CRON string and as a ScheduleInterval. The JSON converter and
 * data contract attributes control its serialized form.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;
using JALNOBEX.Scheduling;


namespace JALNOBEX.AppServer.Types
{
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/BackupSettings")]
    public class BackupSettings
    {
        [HelpInfo("Customer defined backup path. If defined, the Application Server will backup to this location (in addition to the default location).")]
        [DataMember]
        public string CustomerBackupPath { get; set; }

        /// <summary>
        /// Kept as raw text; nothing in this class checks the CRON syntax.
        /// </summary>
        [HelpInfo("Backup schedule definition (in CRON format).")]
        [DataMember]
        public string ScheduleCron { get; set; }

        [HelpInfo("Backup interval.")]
        [DataMember]
        public ScheduleInterval ScheduleInterval { get; set; }
    }
}
