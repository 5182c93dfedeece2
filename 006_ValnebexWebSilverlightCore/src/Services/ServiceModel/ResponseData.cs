/*
 * Empty base for payloads. The XmlInclude list lets XmlSerializer read Response.Data as any listed
 * type when the element carries a matching xsi:type.
 */
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    [XmlInclude(typeof(GroupDevicesResponseData))]
    [XmlInclude(typeof(LoginResponseData))]
    [XmlInclude(typeof(LiveTreeSitesResponseData))]
    [XmlInclude(typeof(LiveTreeDevicesResponseData))]
    [XmlInclude(typeof(PlaybackTreeResponseData))]
    [XmlInclude(typeof(AlarmsResponseData))]
    [XmlInclude(typeof(GroupsResponseData))]
    public class ResponseData
    {
    }
}
