/*
 * Maps the start-live-camera reply shown below, whose only payload is an integer camera context.
 */
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    //<Response>
    //  <Header>
    //    <ID>10</ID>
    //    <ResponseCode>0</ResponseCode>
    //  </Header>
    //  <Data>
    //    <CameraContext>0</CameraContext>
    //  </Data>
    //</Response>

    public class LiveCameraData : ResponseData
    {
        /// <summary>
        /// Read as an int, so non-numeric or empty text makes XmlSerializer throw, and a missing
        /// element leaves 0.
        /// </summary>
        [XmlElement("CameraContext")]
        public int CameraContext { get; set; }
    }

    [XmlRoot("Response")]
    public class StartLiveCameraResponseData : HeaderedResponse
    {
        public StartLiveCameraResponseData() : base() { this.Data = new LiveCameraData(); }
        [XmlElement(ElementName = "Data")]
        public LiveCameraData Data { get; set; }
    }

}
