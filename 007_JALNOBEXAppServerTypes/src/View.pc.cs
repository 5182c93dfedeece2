using System;
using System.Runtime.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// Holds information about a view resource.
    /// </summary>
    [HelpInfo("View is considered a Resource in the system.")]
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/View")]
    public class View : Resource
    {
        /// <summary>
        /// Determines whether this resource is a View (i.e. contains items).
        /// 
        /// NOTE: The value for this property is ignored when sent with a request, and set by server.
        /// 
        /// Range:	10400	-> View
        /// 
        /// Values:	10400	(see ResourceType)
        /// </summary>
        [DataMember]
        [EnumSpecificValues(typeof(ResourceType), JALNOBEX.AppServer.Types.ResourceType.View)]
        [RequestIgnore]
        public override ResourceType ResourceType { get { return JALNOBEX.AppServer.Types.ResourceType.View; } }

        /// <summary>
        /// This override exists only to attach View-specific help text; the value is still stored
        /// by the base Resource property.
        /// </summary>
        [HelpInfo("Determines which actions a specific logged-in user cannot perform on this resource.")]
        [EnumSpecificValues(typeof(Permissions), Permissions.ViewResource)]
        [DataMember]
        public override Permissions? RestrictedPermissions
        {
            // Both accessors pass straight through to the base, so a view stores nothing of its
            // own here.
            get => base.RestrictedPermissions;
            set => base.RestrictedPermissions = value;
        }

        /// <summary>
        /// Gets or sets the resource id of the layout item in which to show this view.
        /// </summary>
        [HelpInfo("The id of the layout in which to show this view.")]
        [DataMember]
        public Guid LayoutId { get; set; }

        /// <summary>
        /// Gets or sets the view items for this view.
        /// </summary>
        /// <value>The view items.</value>
        [HelpInfo("An array of view items for the view.")]
        [DataMember]
        public ViewItem[] ViewItems { get; set; }
    }
}
