/*
 * XML response with a Response root element that extends HeaderedResponse with a Data element of
 * type StreamsInfoSummaryResponseData.
 */
using System.Xml.Serialization;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;

namespace QuataTec.Services.ServiceModel
{
    [XmlRootAttribute("Response")]
    public class StreamsInfoSummaryResponse : HeaderedResponse
    {
        public StreamsInfoSummaryResponse()
        {
            // Creating Data here gives a fresh response a non-null Data element before it is
            // serialized.
            Data = new StreamsInfoSummaryResponseData();
        }


        StreamsInfoSummaryResponseData _data;

        [XmlElementAttribute(ElementName = "Data", IsNullable = false)]
        public StreamsInfoSummaryResponseData Data
        {
            get { return _data; }
            set { _data = value; }
        }

    }

}
