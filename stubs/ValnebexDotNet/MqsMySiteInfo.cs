// Stand-in for the recorder SDK's own-site information (ValnebexDotNet): the site the recorder runs on.
using System.Net;

namespace ValnebexDotNet
{
	public class MqsMySiteInfo
	{
		public MqsSiteType siteType;
		public MqsSiteID siteID;
		public IPAddress ipAddress;

		public MqsMySiteInfo(MqsSiteType siteType, MqsSiteID siteID, IPAddress ipAddress)
		{
			this.siteType = siteType;
			this.siteID = siteID;
			this.ipAddress = ipAddress;
		}
	}
}
