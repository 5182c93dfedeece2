// Stand-in for the recorder SDK's device types (ValnebexDotNet). Spellings of one kind are aliases.
namespace ValnebexDotNet
{
	public enum MqsDeviceType
	{
		MqsDeviceCamera = 1,
		MQS_DEVICE_TYPE_VIDEO = MqsDeviceCamera,
		eCapMqsDeviceTypeVideo = MqsDeviceCamera,
		// 001's archive player offers the frame authentication check for "database devices": the
		// recorded cameras of the archive, whose frames carry the authentication flags.
		DEVICE_DB = MqsDeviceCamera,

		MqsDeviceMicrophone = 2,
		MQS_DEVICE_TYPE_AUDIO = MqsDeviceMicrophone,
		eCapMqsDeviceTypeAudio = MqsDeviceMicrophone,
	}
}
