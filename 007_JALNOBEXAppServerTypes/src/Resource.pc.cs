using System;
using System.Linq;
using System.Runtime.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using System.ComponentModel;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// Resource is the physical manifestation of all the objects users interact with in user defined views.
    /// 
    /// NOTE: This is a polymorphic response. The real object returned from this API depends on the ResourceType property.
    /// </summary>
    [HelpInfo("This is a polymorphic response. The real object returned from this API depends on the ResourceType property.")]
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/Resource")]
    public abstract class Resource
    {
        /// <summary>
        /// Backing field so the ServerId setter can check the incoming value before storing it.
        /// </summary>
        private Guid? serverId;

        /// <summary>
        /// Determines the type of resource.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        public abstract ResourceType ResourceType { get; }


        /// <summary>
        /// Initializes a new instance of the <see cref="Resource"/> class.
        /// </summary>
        protected Resource()
        {
            // New resources start enabled and visible; a client that leaves these out of a request
            // gets true for both, not false.
            Enabled = true;
            Visible = true;
        }

        /// <summary>
        /// Gets or sets the resource id.
        /// </summary>
        /// <value>resource id.</value>
        [HelpInfo("Resource id.")]
        [DataMember]
        [RequestIgnore]
        public virtual Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the resource.
        /// </summary>
        /// <value>The name of the resource.</value>
        [HelpInfo("Resource name.")]
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of the resource.
        /// </summary>
        /// <value>The description of the resource.</value>
        [HelpInfo("Resource description.")]
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// This value is reserved for future use.
        /// 
        /// NOTE: This option is always ignored!
        /// </summary>
        [RequestIgnore]
        [ResponseIgnore]
        public Guid? SiteId { get; set; }

        /// <summary>
        /// Gets or sets the shortcut number for this resource.
        /// </summary>
        /// <value>The shortcut number for accessing this resource.</value>
        [HelpInfo("Shortcut number for quick access using a keypad.")]
        [DataMember]
        [RequestIgnore]
        public Int64? ShortcutNumber { get; set; }

        /// <summary>
        /// Whether this resource is enabled and can be used.
        /// </summary>
        /// <value>Whether or not this resource is enabled.</value>
        [HelpInfo("Indicates to the client application whether this resource is enabled and can be used.")]
        [DataMember]
        public Boolean Enabled { get; set; }

        /// <summary>
        /// Whether this resource should be hidden or shown.
        /// </summary>
        /// <value>Whether or not to show this resource.</value>
        [HelpInfo("Indicates to the client application whether to hide or show this resource.")]
        [DataMember]
        public Boolean Visible { get; set; }

        /// <summary>
        /// Derived resources override this only to add their own help text and allowed values.
        /// </summary>
        [DataMember]
        public virtual Permissions? RestrictedPermissions { get; set; }

        /// <summary>
        /// Fixed is a view over the Fixed bit in Flags, so setting it leaves any other flag bits as
        /// they are.
        /// </summary>
        [HelpInfo("When true, the resource cannot be updated nor deleted.")]
        [DataMember]
        [RequestIgnore]
        public bool Fixed
        {
            // HasFlag is true only when the whole Fixed bit is set in Flags.
            get => Flags.HasFlag(ResourceFlags.Fixed);
            set
            {
                // Setting or clearing only the Fixed bit means Flags and Fixed always agree.
                if (value)
                    Flags |= ResourceFlags.Fixed;
                else
                    Flags &= ~ResourceFlags.Fixed;
            }
        }

        /// <summary>
        /// Flags is internal state: clients see only the Fixed bit, through the property above.
        /// </summary>
        [RequestIgnore]
        [ResponseIgnore]
        public ResourceFlags Flags { get; set; }

        /// <summary>
        /// ServerId is kept out of both requests and responses, yet it stays a data contract
        /// member.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public Guid? ServerId
        {
            get { return serverId; }
            set
            {
                // A null server id on a device resource is logged as an alert but still stored;
                // the assignment is never refused.
                if (!value.HasValue && this is DeviceResource)
                    JALNOBEX.Common.TenantLocator.ResolveLog("AppServer.Management").Alert(string.Format("A device related resource named '{0}' (id = {1}) was given a null value for its server id!", Name, Id));
                serverId = value;
            }
        }
    }
}
