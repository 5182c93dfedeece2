/*
 * Defines the XML shapes of server replies. Each top-level response derives from HeaderedResponse
 * and is mapped by XmlRoot onto an element named "Response", so the type handed to the serializer
 * decides how a reply is read. Each of these typed responses creates its Data object in its
 * constructor. The Data classes hold collections whose XmlArrayItem attributes choose the concrete
 * class from each child element's name.
 */
using System;
using System.Xml.Serialization;
using QuataTec.DomainModel;
using QuataTec.DomainModel.Playback;
using QuataTec.DomainModel.LiveTree;

namespace QuataTec.Services.ServiceModel
{
    #region LiveTree Responses
    public class LiveTreeDevicesResponseData : ResponseData
    {
        /// <summary>
        /// A "SimpleCamera" child becomes a LiveSimpleCamera and a "PtzCamera" child becomes a
        /// LivePtzCamera; children with other names are not added as items.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "SimpleCamera", Type = typeof(LiveSimpleCamera))]
        [XmlArrayItem(ElementName = "PtzCamera", Type = typeof(LivePtzCamera))]
        public LiveDeviceCollection Devices
        {
            get;
            set;
        }
    }

    [XmlRoot("Response")]
    public class GetDeviceListResponse : HeaderedResponse
    {
        public GetDeviceListResponse()
            : base()
        {
            // Created up front so the instance the serializer started from is kept when the reply
            // has no Data element, and callers never see a null Data.
            Data = new LiveTreeDevicesResponseData();
        }

        [XmlElement(ElementName = "Data")]
        public LiveTreeDevicesResponseData Data
        {
            get;
            set;
        }
    }

    public class LiveTreeSitesResponseData : ResponseData
    {
        public LiveSiteCollection Sites
        {
            get;
            set;
        }
    }

    public class GetListOfSitesResponseData
    {

        /// <summary>
        /// Each site is built as a Workstation, Kollector or Transmitter according to its element
        /// name, all in one collection.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Workstation", Type = typeof(Workstation))]
        [XmlArrayItem(ElementName = "Kollector", Type = typeof(Kollector))]
        [XmlArrayItem(ElementName = "Transmitter", Type = typeof(Transmitter))]
        public LiveSiteCollection Sites
        {
            get;
            set;
        }
    }

    [XmlRoot("Response")]
    public class GetListOfSitesResponse : HeaderedResponse
    {
        public GetListOfSitesResponse()
            : base()
        {
            Data = new GetListOfSitesResponseData();
        }

        /// <summary>
        /// With no XmlElement attribute, the property name alone gives the element name "Data".
        /// </summary>
        public GetListOfSitesResponseData Data
        {
            get;
            set;
        }
    }
    #endregion

    #region Common Responses
    public class LoginResponseData : ResponseData
    {
        public string User { get; set; }
    }
    #endregion

    #region PlayBack Responses
    /// <summary>
    /// It has no members, so any content inside the Data element is ignored when read.
    /// </summary>
    public class GetListOfPlaybackDatabasesResponseData
    {
       
    }

    [XmlRoot("Response")]
    public class GetListOfPlaybackDatabasesRespose : HeaderedResponse
    {
        public GetListOfPlaybackDatabasesRespose()
            : base()
        {
            Data = new GetListOfPlaybackDatabasesResponseData();
        }

        public GetListOfPlaybackDatabasesResponseData Data
        {
            get;
            set;
        }
    }

    public class GetListOfPlaybackDevicesResposeResponseData
    {

        /// <summary>
        /// Only "PlaybackCamera" children are read as items, inside an element named after the
        /// property, "PlaybackDevices".
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "PlaybackCamera", Type = typeof(PlaybackCamera))]
        public PlaybackDeviceCollection PlaybackDevices
        {
            get;
            set;
        }
    }

    [XmlRoot("Response")]
    public class GetListOfPlaybackDevicesRespose : HeaderedResponse
    {
        public GetListOfPlaybackDevicesRespose()
            : base()
        {
            Data = new GetListOfPlaybackDevicesResposeResponseData();
        }

        public GetListOfPlaybackDevicesResposeResponseData Data
        {
            get;
            set;
        }
    }

    public class PlaybackTreeResponseData : ResponseData
    {
        public PlaybackSiteCollection Sites
        {
            get;
            set;
        }
    }

    public class GetListOfPlaybackSitesResponseData
    {

        public PlaybackSiteCollection Sites
        {
            get;
            set;
        }
    }

    [XmlRoot("Response")]
    public class GetListOfPlaybackSitesRespose : HeaderedResponse
    {
        public GetListOfPlaybackSitesRespose()
            : base()
        {
            Data = new GetListOfPlaybackSitesResponseData();
        }

        public GetListOfPlaybackSitesResponseData Data
        {
            get;
            set;
        }
    }

    public class GetListOfPlaybackTxSitesResponseData
    {
        public TxSiteCollection TxSites
        {
            get;
            set;
        }
    }

    [XmlRoot("Response")]
    public class GetListOfPlaybackTxSitesRespose : HeaderedResponse
    {
        public GetListOfPlaybackTxSitesRespose()
            : base()
        {
            Data = new GetListOfPlaybackTxSitesResponseData();
        }

        public GetListOfPlaybackTxSitesResponseData Data
        {
            get;
            set;
        }
    }

    #endregion

    #region Basic Response (General)

    [XmlRoot("Response")]
    public class Response : HeaderedResponse
    {
        /// <summary>
        /// Data is declared as the base ResponseData and is not created in a constructor, so it
        /// stays null when the element is absent.
        /// </summary>
        public ResponseData Data
        {
            get;
            set;
        }
    }

    #endregion

    #region Services Responses
    public class LiveCameraData : ResponseData
    {
        public int CameraContext
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Read as a full reply root like the other responses; its Data carries the CameraContext
    /// number.
    /// </summary>
    [XmlRoot("Response")]
    public class StartLiveCameraResponseData : HeaderedResponse
    {
        public StartLiveCameraResponseData()
            : base()
        {
            Data = new LiveCameraData();
        }

        [XmlElement(ElementName = "Data")]
        public LiveCameraData Data
        {
            get;
            set;
        }
    }
    #endregion

}
