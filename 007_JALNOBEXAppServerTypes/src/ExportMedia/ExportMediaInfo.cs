/*
 * Groups an export report with a username and a local file path, so the three travel together as
 * one value.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;


namespace JALNOBEX.AppServer.Types.ExportMedia
{
    public class ExportMediaInfo
    {
        [DataMember]
        public ExportMediaReport Report { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string LocalFilePath { get; set; }
    }
}
