/*
 * Enumerations for audio sample rates, video and audio formats, connection states, camera systems
 * and site types; most members carry an XmlEnum attribute that sets the text XmlSerializer reads
 * and writes for them.
 */
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel
{
    #region Enumerations
    /// <summary>
    /// The XML holds bare rate digits, which cannot be C# identifiers, so XmlEnum maps each member
    /// to its text, e.g. Rate16000 to "16000".
    /// </summary>
    public enum SampleRate
    {
        /// <summary>
        /// 8000 Hz
        /// </summary>
        [XmlEnum("8000")]
        Rate8000,
        /// <summary>
        /// 16000 Hz
        /// </summary>
        [XmlEnum("16000")]
        Rate16000,
        /// <summary>
        /// 24000 Hz
        /// </summary>
        [XmlEnum("24000")]
        Rate24000,
    }

    public enum VideoFormat
    {
        [XmlEnum("JPEG")]
        JPEG,
        [XmlEnum("MPEG")]
        MPEG,
        [XmlEnum("H264")]
        H264,
        /// <summary>
        /// With no XmlEnum attribute, XmlSerializer uses the member name, so this is written as
        /// "Unknown".
        /// </summary>
        Unknown
    }
    
    public enum AudioFormat
    {
        [XmlEnum("PCM")]
        PCM,
        [XmlEnum("G711")]
        G711,
        [XmlEnum("G721")]
        G721,
        [XmlEnum("G726")]
        G726
    }

    public enum ConnectionState
    {
        [XmlEnum("Connected")]
        Connected,
        [XmlEnum("Active")]
        Active,
        [XmlEnum("Disconnected")]
        Disconnected
    }

    public enum CameraSystemType
    {
        [XmlEnum("PAL")]
        PAL,
        [XmlEnum("NTSC")]
        NTSC
    }
    
    #region Site
    public enum SiteType
    {
        [XmlEnum("Kollector")]
        Kollector,
        [XmlEnum("Workstation")]
        Workstation
    }
    #endregion
    
    #endregion
}
