/*
 * Two display wrappers for list items. One holds drive information and shows its path with the
 * label, and the other holds a bare path string that it shows unchanged.
 */
using ValnebexDotNet;

namespace AutoArchiver
{
	class ComboDrive
	{
		//----------------------------------------------------------------------
		internal ComboDrive(MqsDriveInformation di)
		{
			DriveInfo = di;
		}

		public MqsDriveInformation DriveInfo { get; private set; }

		public override string ToString()
		{
			// A null or empty label drops the parentheses. So path P with label L shows as "P
			// (L)", but with no label it shows as just "P".
			if (!string.IsNullOrEmpty(DriveInfo.driveLabel))
			{
				return DriveInfo.drivePath + "   (" + DriveInfo.driveLabel + ")";
			}
			return DriveInfo.drivePath;
		}
	}

	class FakeComboDrive
	{
		//----------------------------------------------------------------------
		internal FakeComboDrive(string dp)
		{
			DrivePath = dp;
		}

		public string DrivePath { get; private set; }

		public override string ToString()
		{
			return DrivePath;
		}
	}
}
