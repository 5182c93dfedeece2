// Stand-in for the recorder SDK's drive information (ValnebexDotNet): a drive seen by the recorder.
namespace ValnebexDotNet
{
	public class MqsDriveInformation
	{
		public MqsDriveType driveType;
		public string drivePath;
		public string driveLabel;
		/// <summary>Free bytes, upper and lower 32 bits.</summary>
		public uint nAvailableSizeHigh;
		public uint nAvailableSizeLow;

		public MqsDriveInformation(MqsDriveType driveType, string drivePath, string driveLabel, ulong availableSize)
		{
			this.driveType = driveType;
			this.drivePath = drivePath;
			this.driveLabel = driveLabel;
			nAvailableSizeHigh = (uint)(availableSize >> 32);
			nAvailableSizeLow = (uint)availableSize;
		}
	}
}
