/*
 * Image map item that refers to an image through the Guid ImageId. Its overridden MapItemType is
 * documented as Image only, but it is settable and holds whatever value is assigned.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;
using JALNOBEX.WebApi.Attributes;

namespace JALNOBEX.AppServer.Types.Maps
{
	[JsonConverter(typeof(WebApiConverter))]
	[DataContract(Name = "MapItemImage", Namespace = "http://ValnebexSecurity/2013/01/MapItemImage")]
	public class MapItemImage : MapItem
	{
		[HelpInfo("The type of the map item.")]
		[EnumSpecificValues(typeof(MapItemType), MapItemType.Image)]
		[DataMember]
		public override MapItemType MapItemType
		{
			get;
			set;
		}

		[HelpInfo("The image ID of the map item.")]
		[DataMember]
		public Guid ImageId
		{
			get;
			set;
		}
	}
}
