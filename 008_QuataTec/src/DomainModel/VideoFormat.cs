namespace QuataTec.DomainModel
{
    using System.Xml.Serialization;

    /// <summary>
    /// Defines the video format types
    /// </summary>
    public enum VideoFormat
    {
        /// <summary>
        /// JPEG format
        /// </summary>
        [XmlEnum("JPEG")]
        JPEG = 0,
        /// <summary>
        /// MPEG format
        /// </summary>
        [XmlEnum("MPEG")]
        MPEG = 1,
        /// <summary>
        /// H.264 format
        /// </summary>
        [XmlEnum("H264")]
        H264 = 2,

        /// <summary>
        /// Has no XmlEnum, so XML uses the name "Unknown"; its value is 3, following H264.
        /// </summary>
        Unknown
    }
}
