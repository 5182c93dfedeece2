/*
 * Circle map item whose shape is kept as a string. Its MapItemType override is an auto-property
 * with its own backing field, so a new instance reads 0 until a setter or the deserializer assigns
 * Circle.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;
using JALNOBEX.WebApi.Attributes;

namespace JALNOBEX.AppServer.Types.Maps
{
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Name = "MapItemCircle", Namespace = "http://ValnebexSecurity/2013/01/MapItemCircle")]
    public class MapItemCircle : MapItem
    {
        [HelpInfo("The type of the map item.")]
        [EnumSpecificValues(typeof(MapItemType), MapItemType.Circle)]
        [DataMember]
        public override MapItemType MapItemType
        {
            get;
            set;
        }

        [HelpInfo("The shape data of the circle.")]
        [DataMember]
        public string Shape
        {
            get;
            set;
        }
    }
}
