/*
 * Polygon map item that stores its shape as a string. Its overridden MapItemType is settable, and
 * its attributes limit the documented value to Polygon.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;
using JALNOBEX.WebApi.Attributes;

namespace JALNOBEX.AppServer.Types.Maps
{
	[JsonConverter(typeof(WebApiConverter))]
	[DataContract(Name = "MapItemPolygon", Namespace = "http://ValnebexSecurity/2013/01/MapItemPolygon")]
	public class MapItemPolygon : MapItem
	{
		[HelpInfo("The type of the map item.")]
		[EnumSpecificValues(typeof(MapItemType), MapItemType.Polygon)]
		[DataMember]
		public override MapItemType MapItemType
		{
			get;
			set;
		}

		[HelpInfo("The shape data of the polygon.")]
        [DataMember]
        public string Shape
		{
			get;
			set;
		}
    }
}
