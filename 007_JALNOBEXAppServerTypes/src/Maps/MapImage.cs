/*
 * Holds the size of a map's image and whether it fits the canvas; Map.GetSampleObject fills Width
 * and Height with 0 and Fit with false.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;
using JALNOBEX.WebApi.Attributes;

namespace JALNOBEX.AppServer.Types.Maps
{
	[JsonConverter(typeof(WebApiConverter))]
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/MapImage")]
	public class MapImage
	{
		[HelpInfo("Width of the map image.")]
		[DataMember]
		public long Width
		{
			get;
			set;
		}

        [HelpInfo("Height of the map image.")]
        [DataMember]
        public long Height
		{
			get;
			set;
		}

        [HelpInfo("Determines whether the image should fit the canvas area.")]
        [DataMember]
        public bool Fit
        {
            get;
            set;
        }
    }
}
