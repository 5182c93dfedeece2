namespace QuataTec.DomainModel
{
    using System.Xml.Serialization;

    /// <summary>
    /// Defines the camera system types
    /// </summary>
    public enum CameraSystemType
    {
        /// <summary>
        /// PAL format
        /// </summary>
        [XmlEnum("PAL")]
        PAL = 0,
        /// <summary>
        /// NTSC format
        /// </summary>
        [XmlEnum("NTSC")]
        NTSC = 1

    }
}
