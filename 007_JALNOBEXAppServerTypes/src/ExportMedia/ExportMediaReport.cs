/*
 * Reports on a whole export: its id, file name, signing certificate name, start time, elapsed
 * time, overall progress, final error code and one ExportMediaItemReport per segment. The total
 * Progress sits beside the per-segment Progress values in Items. Nothing here derives one from the
 * other, so whoever fills the report has to set both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.ExportMedia
{
    [DataContract(Namespace = "http://PritaVio/2013/01/ExportMediaReport")]
    [JsonConverter(typeof (WebApiConverter))]
    public class ExportMediaReport
    {
        [HelpInfoAttribute("Export id.")]
        [DataMember]
        public Guid Id { get; set; }

        [HelpInfoAttribute("Export file name.")]
        [DataMember]
        public string Name { get; set; }

        [HelpInfoAttribute("Export file signing certificae name.")]
        [DataMember]
        public string CertificateName { get; set; }

        [HelpInfoAttribute("Export Start time.")]
        [DataMember]
        public DateTime ExportTime { get; set; }

        /// <summary>
        /// A plain double whose unit the type does not fix, unlike ExportTime, which is a DateTime.
        /// </summary>
        [HelpInfoAttribute("Export Elapsed.")]
        [DataMember]
        public double ElapsedTime { get; set; }

        [HelpInfoAttribute("Export total progress in percentage (0%-100%).")]
        [DataMember]
        public int Progress { get; set; }

        [HelpInfoAttribute("Export process error code (when done) NoError=Ok")]
        [DataMember]
        public int ErrorCode { get; set; }

        /// <summary>
        /// Has no initializer, so Items is null until it is assigned.
        /// </summary>
        [HelpInfoAttribute("List of exported segments")]
        [DataMember]
        public List<ExportMediaItemReport> Items { get; set; }
    }
}
