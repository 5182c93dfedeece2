/*
 * Base for typed responses. Its constructor creates Header, which lets
 * ResponseHelper.CreateErrorResponse(Type) set Result right after Activator.CreateInstance.
 */
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    public abstract class HeaderedResponse
    {
        public HeaderedResponse() { this.Header = new Header(); }

        [XmlElement(ElementName = "Header")]
        public Header Header { get; set; }
    }
}
