/*
 * Tracks the progress and outcome of exporting one segment, and holds its own copy of the entry
 * being exported.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.ExportMedia
{
    [DataContract(Namespace = "http://PritaVio/2013/01/ExportMediaItemReport")]
    [JsonConverter(typeof (WebApiConverter))]
    public class ExportMediaItemReport
    {
        public ExportMediaItemReport()
        {
        }

        /// <summary>
        /// Copies InternalId and builds a new ExportMediaItem from the entry's item, so later
        /// changes to the original entry do not show up in the report. MultiItemIndex is not copied
        /// and stays 0. A null entry or a null Item throws NullReferenceException.
        /// </summary>
        public ExportMediaItemReport(ExportMediaEntry exportEntry)
        {
            ItemEntry = new ExportMediaEntry
            {
                InternalId = exportEntry.InternalId,
                Item = new ExportMediaItem(exportEntry.Item)
            };
        }

        [HelpInfoAttribute("segment export progress in percentage (0%-100%).")]
        [DataMember]
        public int Progress { get; set; }

        /// <summary>
        /// Nullable, so that having no exit code yet can be told apart from an exit code of 0.
        /// </summary>
        [HelpInfoAttribute("segment progress ExitCode (when done) NoError=Ok.")]
        [DataMember]
        public int? ExitCode { get; set; }

        [HelpInfoAttribute("segment progress Error description.")]
        [DataMember]
        public string ErrorInfo { get; set; }

        [HelpInfoAttribute("segment export information.")]
        [DataMember]
        public ExportMediaEntry ItemEntry { get; set; }
    }
}
