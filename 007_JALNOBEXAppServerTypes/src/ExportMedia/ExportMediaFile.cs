/*
 * Describes the output file of an export: whether a player goes with it, and an optional password
 * that the help text asks for in Base64. Implementing IPassword lets the file be handled as an
 * IPassword.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types.ExportMedia
{
    [DataContract(Namespace = "http://PritaVio/2013/01/ExportMediaFile")]
    [JsonConverter(typeof (WebApiConverter))]
    public class ExportMediaFile : IPassword
    {
        [HelpInfoAttribute("include player.")]
        [DataMember]
        public bool IncludePlayer { get; set; }

        [HelpInfoAttribute("protect file with password (Base64).")]
        [DataMember]
        public string Password { get; set; }
    }
}
