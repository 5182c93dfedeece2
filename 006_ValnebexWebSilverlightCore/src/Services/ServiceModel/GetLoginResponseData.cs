/*
 * Maps a login <Response> to a typed Data of LoginResponseData, which is created up front so it
 * stays non-null when the XML lacks Data.
 */
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    [XmlRoot("Response")]
    public class GetLoginResponseData : HeaderedResponse
    {
        public GetLoginResponseData()
            : base()
        {
            this.Data = new LoginResponseData();
        }

        [XmlElement(ElementName = "Data")]
        public LoginResponseData Data { get; set; }
    }
}
