/*
 * Holds where customer backups are written and how many backup files are kept, as two plain values
 * with no checks on the path or the count.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types.GeneralData
{
    [DataContract(Namespace = "http://PritaVio/2013/01/BackupSettings")]
    [JsonConverter(typeof (WebApiConverter))]
    public class BackupSettings 
    {
        [DataMember]
        public string CustomerBackupPath { get; set; }

        [DataMember]
        public int NumberOfBackupFilesToKeep { get; set; }
    }
}
