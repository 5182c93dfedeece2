/*
 * Maps two playback list responses, databases and devices. Each has a <Response> root and a typed
 * Data created in the constructor, so a missing Data element leaves a payload object rather than
 * null.
 */
using System;
using System.Xml.Serialization;

using Valnebex.Web.Silverlight.Core.DomainModel.Playback;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    public class GetListOfPlaybackDatabasesResponseData
    {
        /// <summary>
        /// Read from &lt;Databases&gt; under &lt;Data&gt;, by property name.
        /// </summary>
        public DatabaseCollection Databases { get; set; }
    }

    [XmlRoot("Response")]
    public class GetListOfPlaybackDatabasesRespose : HeaderedResponse
    {
        public GetListOfPlaybackDatabasesRespose() : base() { this.Data = new GetListOfPlaybackDatabasesResponseData(); }
        public GetListOfPlaybackDatabasesResponseData Data { get; set; }
    }

    public class GetListOfPlaybackDevicesResposeResponseData
    {
        /// <summary>
        /// The wrapper element is &lt;PlaybackDevices&gt;. Its &lt;PlaybackCamera&gt; and
        /// &lt;PlaybackMicrophone&gt; children select the concrete item class.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "PlaybackCamera", Type = typeof(PlaybackCamera))]
        [XmlArrayItem(ElementName = "PlaybackMicrophone", Type = typeof(PlaybackMicrophone))]
        public PlaybackDeviceCollection PlaybackDevices { get; set; }
    }

    [XmlRoot("Response")]
    public class GetListOfPlaybackDevicesRespose : HeaderedResponse
    {
        public GetListOfPlaybackDevicesRespose() : base() { this.Data = new GetListOfPlaybackDevicesResposeResponseData(); }
        public GetListOfPlaybackDevicesResposeResponseData Data { get; set; }
    }
}
