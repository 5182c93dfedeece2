/*
 * Defines a layout as a kind of Resource built from layout items. It pins ResourceType to Layout
 * and overrides RestrictedPermissions to attach its own attributes.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types
{
	[HelpInfo("Layout is considered a Resource in the system.")]
	[JsonConverter(typeof(WebApiConverter))]
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/Layout")]
	public class Layout : Resource
	{
		/// <summary>
		/// There is no setter, so the value is always Layout whatever input is deserialized.
		/// </summary>
		[EnumSpecificValues(typeof(ResourceType), ResourceType.Layout)]
		[RequestIgnore]
		[DataMember]
		public override ResourceType ResourceType { get { return ResourceType.Layout; } }


		/// <summary>
		/// Overridden only to change the attributes: get and set pass straight through to the base
		/// property, and EnumSpecificValues lists only ViewResource.
		/// </summary>
		[HelpInfo("Determines which actions a specific logged-in user cannot perform on this resource.")]
		[EnumSpecificValues(typeof(Permissions), Permissions.ViewResource)]
		[DataMember]
		public override Permissions? RestrictedPermissions
		{
			get { return base.RestrictedPermissions; }
			set { base.RestrictedPermissions = value; }
		}


		[HelpInfo("An array of layout items that comprise the layout.")]
		[DataMember]
		public LayoutItem[] LayoutItems { get; set; }	// List of LayoutItem objects

	}
}
