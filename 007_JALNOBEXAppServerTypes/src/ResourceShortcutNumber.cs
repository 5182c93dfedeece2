namespace JALNOBEX.AppServer.Types
{
    using Newtonsoft.Json;
    using JALNOBEX.WebApi.Attributes;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Resource id component.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    public class ResourceShortcutNumber
    {
        /// <summary>
        /// Gets or sets the requested resource id.
        /// </summary>
        [HelpInfo("Resource id")]
        public System.Guid ResourceId { get; set; }

        /// <summary>
        /// Gets or sets the requested shortcut number.
        /// </summary>
        [HelpInfo("Shortcut number for quick access using a keypad.")]
        public int? ShortcutNumber { get; set; }
    }
}
