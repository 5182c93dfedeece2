/*
 * Pairs one resource id with a Permissions value for the web API.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types
{
	[JsonConverter(typeof(WebApiConverter))]
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/ResourcePermission")]
	public class ResourcePermission
	{
		[DataMember]
		public Guid ResourceId { get; set; }	// GUID - Unique identifier for a resource in the system

		/// <summary>
		/// Uses the same Permissions enum that Layout exposes through RestrictedPermissions.
		/// </summary>
		[DataMember]
		public Permissions Permission { get; set; }
	}
}
