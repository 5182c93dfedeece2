namespace QuataTec.DomainModel
{
    using System.Xml.Serialization;

    /// <summary>
    /// Defines the connection state of a site
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>
        /// Connected
        /// </summary>
        [XmlEnum("Connected")]
        Connected = 0,
        /// <summary>
        /// Active
        /// </summary>
        [XmlEnum("Active")]
        Active = 1,
        /// <summary>
        /// Disconnected
        /// </summary>
        [XmlEnum("Disconnected")]
        Disconnected = 2

    }
}
