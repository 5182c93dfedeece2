using System;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// A tour is a collection of views which rotate in a specific period.
    /// </summary>
    [HelpInfo("Tour is considered a Resource in the system.")]
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/Tour")]
    public class Tour : Resource
    {
        /// <summary>
        /// Determines whether this resource is a Tour (i.e. rotate through views).
        /// 
        /// NOTE: The value for this property is ignored when sent with a request, and set by server.
        /// 
        /// Range:	10100	-> Tour
        /// 
        /// Values:	10100	(see ResourceType)
        /// </summary>
        [DataMember]
        [EnumSpecificValues(typeof(ResourceType), JALNOBEX.AppServer.Types.ResourceType.Tour)]
        [RequestIgnore]
        public override ResourceType ResourceType { get { return JALNOBEX.AppServer.Types.ResourceType.Tour; } }

        /// <summary>
        /// This override exists only to attach Tour-specific help text; the value is still stored
        /// by the base Resource property.
        /// </summary>
        [HelpInfo("Determines which actions a specific logged-in user cannot perform on this resource.")]
        [EnumSpecificValues(typeof(Permissions), Permissions.ViewResource)]
        [DataMember]
        public override Permissions? RestrictedPermissions { get => base.RestrictedPermissions; set => base.RestrictedPermissions = value; }

        /// <summary>
        /// Gets or sets the tour items for this tour.
        /// </summary>
        /// <value>The tour items.</value>
        [HelpInfo("An array of tour items for the tour.")]
        [DataMember]
        public TourItem[] TourItems { get; set; }
    }
}
