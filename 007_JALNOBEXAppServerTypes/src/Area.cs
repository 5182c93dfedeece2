/*
 * Holds the four float edges of a rectangle and converts them to and from comma-separated text.
 * ToString and Parse use the same field order (Bottom, Top, Right, Left) and the invariant
 * culture, so Parse can read what ToString writes.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types
{
	[JsonConverter(typeof(WebApiConverter))]
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/Area")]
	public class Area
	{
		[HelpInfo("The bottom value of the area.")]
		[DataMember]
		public float Bottom { get; set; }

		[HelpInfo("The top value of the area.")]
		[DataMember]
		public float Top { get; set; }

		[HelpInfo("The right value of the area.")]
		[DataMember]
		public float Right { get; set; }

		[HelpInfo("The left value of the area.")]
		[DataMember]
		public float Left { get; set; }

		public override string ToString()
		{
			// With the invariant culture the decimal separator is always a period, so commas only
			// ever separate fields. For example, Bottom 1.5, Top 2, Right 3 and Left 0 gives
			// "1.5,2,3,0".
			return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Bottom, Top, Right, Left);
		}

		public static Area Parse(string s)
		{
			// An empty string is rejected just like null, with ArgumentNullException.
			if (string.IsNullOrEmpty(s))
				throw new ArgumentNullException("s");

			string[] areaArray = s.Split(',');

			// Exactly four parts are required. "1,2,3" splits into three parts and "1,2,3,4," into
			// five, and both throw FormatException.
			if (areaArray.Length != 4)
				throw new FormatException("s does not represent an Area in a valid format. Valid format is: #,#,#,#");

			// float.Parse uses the invariant culture and throws FormatException on a non-numeric
			// part.
			return new Area
			{
                Bottom = float.Parse(areaArray[0], CultureInfo.InvariantCulture),
                Top = float.Parse(areaArray[1], CultureInfo.InvariantCulture),
                Right = float.Parse(areaArray[2], CultureInfo.InvariantCulture),
                Left = float.Parse(areaArray[3], CultureInfo.InvariantCulture)
			};
		}
	}
}
