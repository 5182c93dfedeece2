/*
 * Maps a device-list <Response>. The serializer builds each device from its element name, and the
 * Data instance made in the constructor is kept when the XML omits Data.
 */
using System;
using System.Xml.Serialization;

using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    public class LiveTreeDevicesResponseData : ResponseData
    {
        /// <summary>
        /// An unnamed XmlArray takes the property name, so the wrapper element is &lt;Devices&gt;.
        /// Its &lt;SimpleCamera&gt;, &lt;PtzCamera&gt; and &lt;Microphone&gt; children choose the
        /// item type.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "SimpleCamera", Type = typeof(LiveSimpleCamera))]
        [XmlArrayItem(ElementName = "PtzCamera", Type = typeof(LivePtzCamera))]
        [XmlArrayItem(ElementName = "Microphone", Type = typeof(LiveMicrophone))]
        public LiveDeviceCollection Devices { get; set; }
    }

    [XmlRoot("Response")]
    public class GetDeviceListResponse : HeaderedResponse
    {
        public GetDeviceListResponse()
            : base()
        {
            this.Data = new LiveTreeDevicesResponseData();
        }

        [XmlElement(ElementName = "Data")]
        public LiveTreeDevicesResponseData Data { get; set; }
    }
}
