using System;
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Alarms
{
    /// <summary>
    /// Kinds of alarm; the video-analytics kinds carry AlarmVaBit. The XmlEnum values are the
    /// names the server writes in the AlarmType attribute.
    /// </summary>
    [Flags]
    public enum AlarmType
    {
        [XmlEnum("ActivityDetection")]
        AlarmActivityDetection = 0x01,
        [XmlEnum("External")]
        AlarmExternal = 0x02,
        [XmlEnum("VideoAnalytics")]
        AlarmVaBit = 0x80
    }
}
