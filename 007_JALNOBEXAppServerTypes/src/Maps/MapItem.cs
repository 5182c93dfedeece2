/*
 * Abstract base for items placed on a map, carrying position, scale, rotation, an opaque property
 * bag, an optional linked resource and nested child items. The KnownType attribute points the
 * data-contract serializer at GetKnownTypes. That method collects the MapItem subclasses once and
 * caches them in a static array, which Map.GetSampleObject also reads.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types.Maps
{
	[JsonConverter(typeof(WebApiConverter))]
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/MapItem")]
	[KnownType("GetKnownTypes")]
	public abstract class MapItem
	{
		/// <summary>
		/// Id and MapId carry both RequestIgnore and ResponseIgnore while staying data members.
		/// </summary>
		[RequestIgnore]
		[ResponseIgnore]
		[DataMember]
		public Guid Id
		{
			get;
			set;
		}

		[RequestIgnore]
		[ResponseIgnore]
		[DataMember]
		public Guid MapId
		{
			get;
			set;
		}

		// This property can be used to alter the serializer's behavior only.
		// It must also be overriden in all inheriting classes, otherwise the value from this class will take precedence.
		[HelpInfo("The type of the map item.")]
		[DataMember]
		public virtual MapItemType MapItemType
		{
			get;
			set;
		}

		[HelpInfo("Latitude of the map item.")]
		[DataMember]
		public double Latitude
		{
			get;
			set;
		}

		[HelpInfo("Longitude of the map item.")]
		[DataMember]
		public double Longitude
		{
			get;
			set;
		}

		[HelpInfo("Scale of the map item.")]
		[DataMember]
		public double Scale
		{
			get;
			set;
		}

		[HelpInfo("Rotation of the map item.")]
		[DataMember]
		public long Rotation
		{
			get;
			set;
		}

		[HelpInfo("Extra properties this map item may have. This string is opaque to the server.")]
		[DataMember]
		public string PropertyBag
		{
			get;
			set;
		}

		[HelpInfo("The resource ID linked to the map item.")]
		[DataMember]
		public Guid? ResourceId
		{
			get;
			set;
		}

		/// <summary>
		/// Items can nest to any depth; ItemReferenceLoopHandling Serialize tells Json.NET to write
		/// list items even when it detects a reference loop, instead of raising an error.
		/// </summary>
		[HelpInfo("An array of child map items.")]
		[DataMember]
		[JsonProperty(ItemReferenceLoopHandling = ReferenceLoopHandling.Serialize)]
		public MapItem[] MapItems
		{
			get;
			set;
		}

		/// <summary>
		/// Stays null until the first GetKnownTypes call, then holds the cached array for the rest
		/// of the process.
		/// </summary>
		private static Type[] types = null;
		public static IEnumerable<Type> GetKnownTypes()
		{
			if(types == null)
			{
				// Get all known MapItem types.
				List<Type> newTypes = new List<Type>();
				newTypes.AddRange(AssemblyLoader.GetAssignableTypes<MapItem>());
				types = newTypes.ToArray();
			}
			return types;
		}
	}
}
