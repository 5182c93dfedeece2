using System;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// Holds information about a url resource.
    /// </summary>
    [HelpInfo("Url is considered a Resource in the system.")]
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/Url")]
    public class Url : Resource
    {
        /// <summary>
        /// Determines whether this resource is a Url (i.e. web link).
        /// 
        /// NOTE: The value for this property is ignored when sent with a request, and set by server.
        /// 
        /// Range:	10500	-> Url
        /// 
        /// Values:	10500	(see ResourceType)
        /// </summary>
        [DataMember]
        [EnumSpecificValues(typeof(ResourceType), JALNOBEX.AppServer.Types.ResourceType.Url)]
        [RequestIgnore]
        public override ResourceType ResourceType { get { return JALNOBEX.AppServer.Types.ResourceType.Url; } }

        /// <summary>
        /// This override exists only to attach Url-specific help text; the value is still stored by
        /// the base Resource property.
        /// </summary>
        [HelpInfo("Determines which actions a specific logged-in user cannot perform on this resource.")]
        [EnumSpecificValues(typeof(Permissions), Permissions.ViewResource)]
        [DataMember]
        public override Permissions? RestrictedPermissions { get => base.RestrictedPermissions; set => base.RestrictedPermissions = value; }

        /// <summary>
        /// Gets or sets the uri location of the webpage, file path or other.
        /// 
        /// </summary>
        /// <value>The uri.</value>
        [HelpInfo("The actual value of this url.")]
        [DataMember]
        public String UrlLink { get; set; }

        /// <summary>
        /// Gets or sets the refresh interval.
        /// 
        /// </summary>
        /// <value>The refresh interval.</value>
        [HelpInfo("The time the client application waits before refreshing the url.")]
        [DataMember]
        public TimeSpan RefreshInterval { get; set; }

        /// <summary>
        /// Gets or sets the content that is allowed
        /// </summary>
        /// <value>The type of content presented by the Url</value>
        [HelpInfo("Determines which contnet to allow when presenting the web link target page.")]
        [DataMember]
        public AllowedContent AllowedContent { get; set; }
    }
}
