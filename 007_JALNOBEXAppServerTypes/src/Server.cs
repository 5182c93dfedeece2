using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.Common.Types.Versioning;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
	/// <summary>
	/// The ServerType value decides which concrete server shape a response carries. Members marked
	/// virtual can be overridden per type.
	/// </summary>
	[HelpInfo("This is a polymorphic response. The real object returned from this API depends on the ServerType property.")]
	[JsonConverter(typeof(WebApiConverter))]
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/Server")]
	public class Server
	{
		/// <summary>
		/// Starts EndPoint non-null so callers can set its members without creating it first.
		/// </summary>
		public Server()
		{
			EndPoint = new EndPoint();
		}

		[HelpInfo("Server id.")]
		[DataMember]
		[RequestIgnore]
		public Guid Id { get; set; }		// Unique identifier for a server in the system

		[HelpInfo("Server name.")]
		[DataMember]
		public string Name { get; set; }	// String - Description of what this server is

		[HelpInfo("Server end-point.")]
		[DataMember]
		public EndPoint EndPoint { get; set; }	// Endpoint - IP address, port etc.

		[HelpInfo("Server credentials.")]
		[DataMember]
		public virtual Credentials Credentials { get; set; }	// Object - User credentials

		/// <summary>
		/// Set by the server side only. Requests cannot choose the polymorphic type.
		/// </summary>
		[DataMember]
		[RequestIgnore]
		public virtual ServerType ServerType { get; set; }

		[DataMember]
		[RequestIgnore]
		public virtual Guid? ParentId { get; set; }	// Server GUID - Parent associated with this server, if any

		[HelpInfo("Server vendor.")]
		[DataMember]
		[RequestIgnore]
		public virtual string Vendor { get; set; }		// String - Vendor that makes this server

		[HelpInfo("Server model.")]
		[DataMember]
		[RequestIgnore]
		public virtual string Model { get; set; }		// String - Model of server

		[HelpInfo("Server version.")]
		[DataMember]
		[RequestIgnore]
		public virtual string Version { get; set; }		// String - Version of server

		[HelpInfo("Server MAC address.")]
		[DataMember]
		[RequestIgnore]
		public virtual string MacAddress { get; set; }	// String - MAC address of this server

		[HelpInfo("A unique id amongst all servers in the system.")]
		[DataMember]
		[RequestIgnore]
		public string SystemUniqueId { get; set; }

		[DataMember]
		[RequestIgnore]
		public virtual Guid[] ChildrenIds { get; set; }	// Array of GUIDs of servers - Array of servers parented to this server.

		[DataMember]
		[RequestIgnore]
		public virtual Guid? ProviderId { get; set; }		// Provider GUID

		/// <summary>
		/// Exposed only from API version 2 on. Older clients do not see it.
		/// </summary>
		[Version_2]
		[DataMember]
		public virtual ServerProperties Properties { get; set; }

		/// <summary>
		/// Exposed only from API version 3 on.
		/// </summary>
		[Version_3]
		[DataMember]
		public virtual ServerSubType ServerSubType { get; set; }

		/// <summary>
		/// Kept outside the API entirely. It has no DataMember, and both directions ignore it.
		/// </summary>
		[RequestIgnore]
		[ResponseIgnore]
		public virtual EventState State { get; set; }

		[RequestIgnore]
		[ResponseIgnore]
		public virtual int[] Errors { get; set; }

		/// <summary>
		/// Internal flag with no DataMember. It never appears in requests or responses.
		/// </summary>
		[RequestIgnore]
		[ResponseIgnore]
		public bool Persistent { get; set; }

		/// <summary>
		/// A DataMember for the data contract, from version 2, but hidden from web API requests and
		/// responses.
		/// </summary>
		[Version_2]
		[DataMember]
		[RequestIgnore]
		[ResponseIgnore]
		public bool PushUpgrade { get; set; }

		[Version_2]
		[DataMember]
		[RequestIgnore]
		[ResponseIgnore]
		public int PushUpgradeRetryCount { get; set; }

		/// <summary>
		/// Version 3 member, reported in responses but not accepted on requests.
		/// </summary>
		[Version_3]
		[DataMember]
		[RequestIgnore]
		public virtual RedundantType RedundantType { get; set; }
	}
}
