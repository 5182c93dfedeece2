/*
 * Adds a user name, a server time and an id to the response data it extends, with XML serializer
 * attributes fixing the element names those values map to.
 */
using System.Xml.Serialization;
namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel {
    public class LoginResponseData:ResponseData {
        string user;
        string time;
        string valnebexId;
        /// <summary>
        /// Without an attribute, the XML serializer uses the property name User as the element
        /// name.
        /// </summary>
        public string User {
            get {
                return user;
            }
            set {
                user=value;
            }
        }
        /// <summary>
        /// The time stays a string, so nothing here parses or checks its format.
        /// </summary>
        [XmlElement(ElementName="ServerTime")]
        public string ServerTime {
            get {
                return time;
            }
            set {
                time=value;
            }
        }
        [XmlElement(ElementName="ValnebexId")]
        public string ValnebexId {
            get {
                return valnebexId;
            }
            set {
                valnebexId=value;
            }
        }
    }
}
