/*
 * Untyped response whose Data is read as ResponseData or, through xsi:type, as an included
 * subtype.
 */
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    [XmlRoot("Response")]
    public class Response : HeaderedResponse
    {
        [XmlElement(ElementName = "Data")]
        public ResponseData Data { get; set; }
    }


}
