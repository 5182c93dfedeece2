// Stand-in for the recorder SDK's site identity (ValnebexDotNet): a transmitter site of a database.
namespace ValnebexDotNet
{
	public class SiteIdentity
	{
		public MqsSiteType siteType;
		public MqsSiteID siteID;
		public string name;

		public SiteIdentity(MqsSiteType siteType, MqsSiteID siteID, string name)
		{
			this.siteType = siteType;
			this.siteID = siteID;
			this.name = name;
		}
	}
}
