// Stand-in for the maker's ApiWinFormsBase bookmark helpers. Bookmark settings XML, as the recorder stand-in
// gives it: <BookmarkSettings DisplayText="1" BorderAroundText="1" FontName="Arial" FontSize="10"/>.
using System.Xml.Linq;

namespace ApiWinFormsBase
{
	public static class CqwBookmarkUtil
	{
		public static bool IsDisplayTextDefinedInSettings(string sSettingsXml)
		{
			return GetSetting(sSettingsXml, "DisplayText") == "1";
		}

		public static bool IsBorderAroundTextDefinedInSettings(string sSettingsXml)
		{
			return GetSetting(sSettingsXml, "BorderAroundText") == "1";
		}

		/// <summary>The attribute's text, or null when the XML or the attribute is missing.</summary>
		internal static string GetSetting(string sSettingsXml, string sName)
		{
			if (string.IsNullOrEmpty(sSettingsXml))
				return null;
			XAttribute attribute = XElement.Parse(sSettingsXml).Attribute(sName);
			return attribute == null ? null : attribute.Value;
		}
	}
}
