/*
 * Text map item carrying a string label. Its overridden, settable MapItemType is documented only
 * as Text, which is value 4 of MapItemType.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;
using JALNOBEX.WebApi.Attributes;

namespace JALNOBEX.AppServer.Types.Maps
{
	[JsonConverter(typeof(WebApiConverter))]
	[DataContract(Name = "MapItemText", Namespace = "http://ValnebexSecurity/2013/01/MapItemText")]
	public class MapItemText : MapItem
	{
		[HelpInfo("The type of the map item.")]
		[EnumSpecificValues(typeof(MapItemType), MapItemType.Text)]
		[DataMember]
		public override MapItemType MapItemType
		{
			get;
			set;
		}

		[HelpInfo("The text of the map item.")]
		[DataMember]
        public string Text
		{
			get;
			set;
		}
	}
}
