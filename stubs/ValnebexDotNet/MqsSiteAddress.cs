// Stand-in for the recorder SDK's site address (ValnebexDotNet): a site's type and id.
namespace ValnebexDotNet
{
	public class MqsSiteAddress
	{
		public MqsSiteType siteType;
		public MqsSiteID siteID;

		public MqsSiteAddress(MqsSiteType siteType, MqsSiteID siteID)
		{
			this.siteType = siteType;
			this.siteID = siteID;
		}
	}
}
