namespace JALNOBEX.AppServer.Types
{
    using System.Runtime.Serialization;

    using JALNOBEX.Common.Types;
    using JALNOBEX.WebApi.Attributes;
    using JALNOBEX.WebApi.Converters;
    using Newtonsoft.Json;

    using ExternalEvent;

    /// <summary>
    /// External event listener.
    /// </summary>
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/ExternalEventListener")]
    [JsonConverter(typeof(WebApiConverter))]
    public class ExternalEventListener
    {
        /// <summary>
        /// Gets the external event listener id.
        /// </summary>
        [HelpInfo("External event listener id.")]
        [RequestIgnore]
        [DataMember]
        public System.Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the external event listener.
        /// </summary>
        [HelpInfo("External event listener name.")]
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of external event listener.
        /// </summary>
        [HelpInfo("External event listener description.")]
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the external event listener transport type.
        /// </summary>
        [HelpInfo("External event listener transport type (tcp, http).")]
        [DataMember]
        public ExternalEventTransportType TransportType { get; set; }

        /// <summary>
        /// Gets or sets the external event listener message format.
        /// </summary>
        [HelpInfo("External event listener message format (Generic, Concrete).")]
        [DataMember]
        public ExternalEventMessageFormat MessageFormat { get; set; }

        /// <summary>
        /// Gets the external event listener message type.
        /// </summary>
        [HelpInfo("External event listener message type (Text, XML, Json).")]
        [DataMember]
        public ExternalEventMessageType MessageType { get; set; }

        /// <summary>
        /// Gets or sets the external event listener port.
        /// </summary>
        [HelpInfo("External event listener port.")]
        [DataMember]
        public int Port { get; set; }

        /// <summary>
        /// Gets or sets the http connection url suffix.
        /// </summary>
        [HelpInfo("Http connection url suffix.")]
        [DataMember]
        public string HttpUrlExtension { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the listener is enabled.
        /// </summary>
        [HelpInfo("Determines whether the listener is enabled.")]
        [DataMember]
        public bool Enabled { get; set; }

        /// <summary>
        /// 文字列に変換します。
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // Builds a one-line summary for logs and debugging. Only the name, transport type and
            // port appear, so two listeners that differ only in message format, message type, URL
            // suffix or enabled state print the same text. A null Name formats as an empty segment
            // rather than throwing. The transport type prints as its enum member name, or as a
            // number if the value is not a defined member. For a listener named Gate on port 8080
            // the result reads "Name: Gate Type: <enum name> Port: 8080". Callers should not parse
            // this text, since it holds no id and its layout is fixed only here.
            return string.Format("Name: {0} Type: {1} Port: {2}", this.Name, this.TransportType, this.Port);
        }
    }
}
