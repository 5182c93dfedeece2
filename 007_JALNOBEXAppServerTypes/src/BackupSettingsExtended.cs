/*
 * Extends BackupSettings with values that are reported rather than configured: the default path,
 * and the time and result of backups. It inherits all the base members, so one object describes
 * both the configuration and its current state.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types
{
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/BackupSettingsExtended")]
    public class BackupSettingsExtended : BackupSettings
    {
        [HelpInfo("Default backup path. The Application Server always backup to this location.")]
        [DataMember]
        public string DefaultBackupPath { get; set; }

        /// <summary>
        /// Nullable, so null can stand for no previous backup.
        /// </summary>
        [HelpInfo("The time of the last backup (if exists).")]
        [DataMember]
        public DateTime? LastBackupTime { get; set; }

        [HelpInfo("The status of the last backup (if exists).")]
        [DataMember]
        public SuccessMode LastBackupSuccess { get; set; }

        /// <summary>
        /// Unlike LastBackupTime, this is a DateTimeOffset, so it carries its UTC offset.
        /// </summary>
        [HelpInfo("The time at which the next scheduled backup will occur.")]
        [DataMember]
        public DateTimeOffset? NextScheduledBackup { get; set; }
    }
}
