/*
 * Maps a group's device list as a <Response>. GroupDevicesResponseData is also among
 * ResponseData's XmlInclude types, so it can appear under the untyped Response.Data too.
 */
using System;
using System.Xml.Serialization;

using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    public class GroupDevicesResponseData : ResponseData
    {
        /// <summary>
        /// Each child's element name, &lt;SimpleCamera&gt;, &lt;PtzCamera&gt; or
        /// &lt;Microphone&gt;, decides which device class is created. XmlSerializer skips children
        /// with other names by default.
        /// </summary>
        [XmlArray(ElementName = "Devices")]
        [XmlArrayItem(ElementName = "SimpleCamera", Type = typeof(LiveSimpleCamera))]
        [XmlArrayItem(ElementName = "PtzCamera", Type = typeof(LivePtzCamera))]
        [XmlArrayItem(ElementName = "Microphone", Type = typeof(LiveMicrophone))]
        public LiveDeviceCollection Devices { get; set; }
    }

    [XmlRoot("Response")]
    public class GetListOfGroupDevicesResponseData : HeaderedResponse
    {
        public GetListOfGroupDevicesResponseData()
            : base()
        {
            this.Data = new GroupDevicesResponseData();
        }

        public GroupDevicesResponseData Data { get; set; }
    }
}
