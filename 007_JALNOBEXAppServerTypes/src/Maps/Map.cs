/*
 * Describes a map resource for the web API, with a fixed resource type, a centre point and zoom, a
 * map type, child map items and image information. GetSampleObject builds an example Map holding
 * one item per concrete MapItem type and a zero-sized image.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JALNOBEX.Common;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Converters;
using JALNOBEX.WebApi.Attributes;

namespace JALNOBEX.AppServer.Types.Maps
{
	[HelpInfo("Map is considered a Resource in the system.")]
	[JsonConverter(typeof(WebApiConverter))]
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/Map")]
	public class Map : Resource, IHaveSampleObject
	{
		/// <summary>
		/// The getter always returns Map and there is no setter, so the value stays Map whatever a
		/// request carries.
		/// </summary>
		[EnumSpecificValues(typeof(ResourceType), ResourceType.Map)]
		[RequestIgnore]
		[DataMember]
		public override ResourceType ResourceType
		{
			get { return ResourceType.Map; }
		}

		/// <summary>
		/// Forwards both reads and writes to the base property; the override carries attributes
		/// that limit the documented values to ViewResource.
		/// </summary>
		[HelpInfo("Determines which actions a specific logged-in user cannot perform on this resource.")]
		[EnumSpecificValues(typeof(Permissions), Permissions.ViewResource)]
		[DataMember]
		public override Permissions? RestrictedPermissions
		{
			get
			{
				return base.RestrictedPermissions;
			}
			set
			{
				base.RestrictedPermissions = value;
			}
		}

		[HelpInfo("Latitude of the map.")]
		[DataMember]
		public double Latitude
		{
			get;
			set;
		}

		[HelpInfo("Longitude of the map.")]
		[DataMember]
		public double Longitude
		{
			get;
			set;
		}

		[HelpInfo("")]
		[DataMember]
		public long Zoom
		{
			get;
			set;
		}

		[HelpInfo("The type of the map.")]
		[DataMember]
		public MapType MapType
		{
			get;
			set;
		}

		[HelpInfo("An array of child map items.")]
		[DataMember]
		public MapItem[] MapItems
		{
			get;
			set;
		}

		[HelpInfo("Information on the map file associated with this map.")]
		[DataMember]
		public MapImage MapImage
		{
			get;
			set;
		}

		public object GetSampleObject()
		{
			Map retVal = new Map();

			List<MapItem> mapItems = new List<MapItem>();
			IEnumerable<Type> types = MapItem.GetKnownTypes();
			foreach(Type type in types)
			{
				// Types come from MapItem's cached known-type list; abstract entries are skipped
				// because Activator.CreateInstance cannot create them.
				if(!type.IsAbstract)
				{
					MapItem mapItem = Activator.CreateInstance(type) as MapItem;
					// A type that supplies its own sample replaces the blank instance; other types
					// are added with default property values.
					if(mapItem is IHaveSampleObject)
					{
						mapItem = ((IHaveSampleObject)mapItem).GetSampleObject() as MapItem;
					}
					mapItems.Add(mapItem);
				}
			}
			retVal.MapItems = mapItems.ToArray();
			retVal.MapImage = new MapImage
			{
				Width = 0,
				Height = 0,
				Fit = false
			};
			return retVal;
		}
	}
}
