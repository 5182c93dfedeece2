/*
 * Declares two site-list payload shapes. LiveTreeSitesResponseData derives from ResponseData for
 * use under Response.Data. GetListOfSitesResponseData is the Data of GetListOfSitesResponse and is
 * created in its constructor.
 */
using System;
using System.Xml.Serialization;

using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    public class LiveTreeSitesResponseData : ResponseData
    {
        public LiveSiteCollection Sites { get; set; }
    }

    public class GetListOfSitesResponseData
    {
        /// <summary>
        /// Children named &lt;Kollector&gt; or &lt;Transmitter&gt; inside &lt;Sites&gt; pick the
        /// concrete item type.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Kollector", Type = typeof(Kollector))]
        [XmlArrayItem(ElementName = "Transmitter", Type = typeof(Transmitter))]
        public LiveSiteCollection Sites { get; set; }
    }

    [XmlRoot("Response")]
    public class GetListOfSitesResponse : HeaderedResponse
    {
        public GetListOfSitesResponse()
            : base()
        {
            this.Data = new GetListOfSitesResponseData();
        }

        public GetListOfSitesResponseData Data { get; set; }
    }
}
