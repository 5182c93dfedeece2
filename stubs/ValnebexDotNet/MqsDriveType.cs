// Stand-in for the recorder SDK's drive types (ValnebexDotNet).
namespace ValnebexDotNet
{
	public enum MqsDriveType
	{
		MQS_DT_FIXED,
		MQS_DT_REMOVABLE,
		MQS_DT_COMPACTFLASH,
		MQS_DT_TOWERS_LOCAL_MIRROR,
	}
}
