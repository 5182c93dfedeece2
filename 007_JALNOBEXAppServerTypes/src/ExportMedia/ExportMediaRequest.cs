/*
 * Asks for an export: a file name, the media items to put in it and the properties of the
 * resulting file.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.ExportMedia
{
    [DataContract(Namespace = "http://PritaVio/2013/01/ExportMediaRequest")]
    [JsonConverter(typeof (WebApiConverter))]
    public class ExportMediaRequest
    {
        /// <summary>
        /// Creates ExportedFile up front, so a new request already has file properties to set, with
        /// IncludePlayer false and no password. Items is not created and stays null.
        /// </summary>
        public ExportMediaRequest()
        {
            ExportedFile  = new ExportMediaFile();
        }

        [HelpInfoAttribute("Export file name.")]
        [DataMember]
        public string Name { get; set; }

        [HelpInfoAttribute("List of resources to export.")]
        [DataMember]
        public List<ExportMediaItem> Items { get; set; }

        [HelpInfoAttribute("Export file properties.")]
        [DataMember]
        public ExportMediaFile ExportedFile { get; set; }
    }

}
