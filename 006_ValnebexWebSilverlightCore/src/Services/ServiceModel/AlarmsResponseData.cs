/*
 * Maps a <Response> document carrying an alarm list. The constructor creates Data up front, so
 * Data stays non-null when the XML has no Data element.
 */
using System;
using System.Xml.Serialization;

using Valnebex.Web.Silverlight.Core.DomainModel.Alarms;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    public class AlarmsData : ResponseData
    {
        /// <summary>
        /// Each &lt;Alarm&gt; child inside &lt;Alarms&gt; becomes an Alarm item.
        /// </summary>
        [XmlArray(ElementName = "Alarms")]
        [XmlArrayItem(ElementName = "Alarm", Type = typeof(Alarm))]
        public AlarmCollection Alarms { get; set; }
    }

    [XmlRoot("Response")]
    public class AlarmsResponseData : HeaderedResponse
    {
        public AlarmsResponseData() : base() { this.Data = new AlarmsData(); }
        [XmlElement(ElementName = "Data")]
        public AlarmsData Data { get; set; }
    }
}
