/*
 * Maps a <Response> listing transmitter sites. Without attributes, XmlSerializer names elements
 * after properties, giving <Data> and <TxSites>. The constructor keeps Data non-null when Data is
 * omitted.
 */
using System.Xml.Serialization;

using Valnebex.Web.Silverlight.Core.DomainModel.Playback;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    public class GetListOfPlaybackTxSitesResponseData
    {
        public TxSiteCollection TxSites { get; set; }
    }

    [XmlRoot("Response")]
    public class GetListOfPlaybackTxSitesRespose : HeaderedResponse
    {
        public GetListOfPlaybackTxSitesRespose() : base() { this.Data = new GetListOfPlaybackTxSitesResponseData(); }
        public GetListOfPlaybackTxSitesResponseData Data { get; set; }
    }
}
