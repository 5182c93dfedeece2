/*
 * Maps a <Response> document whose Data holds a camera masking. With no constructor here, Data
 * stays null when the XML lacks a Data element.
 */
using System.Xml.Serialization;

using Valnebex.Web.Silverlight.Core.DomainModel;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    public class CameraMaskingResponseData
    {
        public CameraMasking Masking { get; set; }
    }

    [XmlRoot("Response")]
    public class GetCameraMaskingResponseData : HeaderedResponse
    {
        [XmlElement(ElementName = "Data")]
        public CameraMaskingResponseData Data { get; set; }
    }
}
