/*
 * Declares playback site lists in two shapes. PlaybackTreeResponseData derives from ResponseData
 * and is one of its XmlInclude types, while GetListOfPlaybackSitesRespose wraps its own payload
 * under <Data>.
 */
using System.Xml.Serialization;

using Valnebex.Web.Silverlight.Core.DomainModel;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    public class PlaybackTreeResponseData : ResponseData  
    {
        public PlaybackSiteCollection Sites { get; set; }
    }

    public class GetListOfPlaybackSitesResponseData
    {
        public PlaybackSiteCollection Sites { get; set; }
    }

    [XmlRoot("Response")]
    public class GetListOfPlaybackSitesRespose : HeaderedResponse
    {
        public GetListOfPlaybackSitesRespose() : base() { this.Data = new GetListOfPlaybackSitesResponseData(); }
        public GetListOfPlaybackSitesResponseData Data { get; set; }
    }

}
