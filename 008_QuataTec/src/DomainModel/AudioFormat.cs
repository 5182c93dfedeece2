namespace QuataTec.DomainModel
{
    using System.Xml.Serialization;

    /// <summary>
    /// Defines the audio format types
    /// </summary>
    public enum AudioFormat
    {
        /// <summary>
        /// PCM format
        /// </summary>
        [XmlEnum("PCM")]
        PCM = 0,
        /// <summary>
        /// G.711 format
        /// </summary>
        [XmlEnum("G711")]
        G711 = 1,
        /// <summary>
        /// G.721 format
        /// </summary>
        [XmlEnum("G721")]
        G721 = 2,
        /// <summary>
        /// G.726 format
        /// </summary>
        [XmlEnum("G726")]
        G726 = 3

    }
}
