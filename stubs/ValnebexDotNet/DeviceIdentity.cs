// Stand-in for the recorder SDK's device identity (ValnebexDotNet): a device's address and name.
namespace ValnebexDotNet
{
	public class DeviceIdentity
	{
		public MqsDeviceAddress deviceAddress;
		public string name;

		public DeviceIdentity(MqsDeviceAddress deviceAddress, string name)
		{
			this.deviceAddress = deviceAddress;
			this.name = name;
		}
	}
}
