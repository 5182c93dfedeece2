// Stand-in for the recorder SDK's device address (ValnebexDotNet): a device of a site.
namespace ValnebexDotNet
{
	public class MqsDeviceAddress
	{
		public uint deviceID;
		public MqsDeviceType deviceType;
		public MqsSiteType siteType;
		public MqsSiteID siteID;

		public MqsDeviceAddress(uint deviceID, MqsDeviceType deviceType, MqsSiteType siteType, MqsSiteID siteID)
		{
			this.deviceID = deviceID;
			this.deviceType = deviceType;
			this.siteType = siteType;
			this.siteID = siteID;
		}

		public override string ToString()
		{
			return siteType + "-" + siteID + "/" + deviceID;
		}
	}
}
