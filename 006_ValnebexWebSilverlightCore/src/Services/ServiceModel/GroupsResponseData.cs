/*
 * Maps a groups <Response> whose Data holds one Cluster. It is read from the element
 * <ClusterCollection>, because untagged properties are named after the property. The constructor
 * keeps Data non-null.
 */
using System.Xml.Serialization;

using Valnebex.Web.Silverlight.Core.DomainModel.Groups;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    public class GroupsResponseData : ResponseData
    {
        public Cluster ClusterCollection { get; set; }
    }

    [XmlRoot("Response")]
    public class GetListOfGroupsResponseData : HeaderedResponse
    {
        public GetListOfGroupsResponseData()
            : base()
        {
            this.Data = new GroupsResponseData();
        }

        public GroupsResponseData Data { get; set; }
    }
}
