/*
 * Wraps a device descriptor with optional device and site names, so a list or combo box can show a
 * readable entry through ToString.
 */
using System.Windows.Forms;
using System.Data.SqlClient;
using ValnebexDotNet;

namespace AutoArchiver
{
	class ComboDevice
	{
		//----------------------------------------------------------------------
		internal ComboDevice(DBDeviceDescriptor dd, string devName, string siteName)
		{
			DeviceDescriptor = dd;
			DevName = devName;
			SiteName = siteName;
		}

		public DBDeviceDescriptor DeviceDescriptor { get; private set; }
		public string DevName { get; private set; }
		public string SiteName { get; private set; }

		public override string ToString()
		{
			// Uses the "name -- site" form only when both names are non-empty. For example, "Pump"
			// and "North" give "Pump -- North". Otherwise it falls back to the descriptor's device
			// text.
			if (!string.IsNullOrEmpty(DevName) && !string.IsNullOrEmpty(SiteName))
			{
				return DevName + " -- " + SiteName;
			}
			return DeviceDescriptor.Device.ToString();
		}
	}
}
