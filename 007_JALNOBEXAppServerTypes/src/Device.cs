/*
 * Device describes a single device as a Server subclass, serialized through DataContract and the
 * custom WebApiConverter for JSON. Its overrides restrict which inherited members a client can
 * supply: the server type, child ids, provider id and properties are all marked RequestIgnore, and
 * child ids are also hidden from responses. NvrId gives a non-nullable Guid view over the
 * inherited ParentId, so reading and writing NvrId both go through ParentId.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;
using JALNOBEX.Common.Errors;
using JALNOBEX.Common.Types;

namespace JALNOBEX.AppServer.Types
{
	/// <summary>
	/// This class represents a device.
	/// </summary>
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/Device")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    [HelpInfo("Device is considered a Server in the system. (In fact, everything that has an end-point is considered a server.)")]
    public class Device : Server
	{
        /// <inheritdoc />
        [DataMember]
        [RequestIgnore]
        [EnumSpecificValues(typeof(ServerType), ServerType.FullyVirtual)]
        public override ServerType ServerType { get; set; }

        /// <inheritdoc />
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public override Guid[] ChildrenIds { get; set; }

        /// <inheritdoc />
        [DataMember]
        [RequestIgnore]
        [HelpInfo("Device provider protocol. <br/>For a complete list of providers see: <a href='/AppServer/api/v1/help?apiId=GET-nvrs-id-providers'>nvrs/{id}/providers</a>")]
        public override Guid? ProviderId { get; set; }

        /// <summary>
        /// Convenience property wrapping the ParentId property with type Guid instead of Guid?
        /// Device.Parent is always an NVR.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [HelpInfo("Parent NVR's id.")]
        public Guid NvrId
        {
            // When ParentId is null, the getter yields Guid.Empty, so through NvrId alone an unset
            // parent and an explicitly empty id look the same.
            get { return ParentId ?? Guid.Empty; }
            // Assigning through NvrId always gives ParentId a value, even Guid.Empty, so ParentId
            // stops reading as null afterwards.
            set { ParentId = value; }
        }

        /// <inheritdoc />
        [DataMember]
        [RequestIgnore]
        [Description("Additional information regarding the device.")]
        public override ServerProperties Properties { get; set; }
	}
}
