// Stand-in for the recorder SDK's frame flag bits (ValnebexDotNet), as the authentication checker reads them;
// the bits are those of MqsFrameFlags.
namespace ValnebexDotNet
{
	public enum MqsFrameFlag
	{
		eCapMqsFrameFlagSignedProtocol = MqsFrameFlags.MQS_FF_HAS_AUTH,
		eCapMqsFrameFlagAuthenticated = MqsFrameFlags.MQS_FF_AUTH_PASSED,
		/// <summary>A frame of a signed stream that was recorded without its signature.</summary>
		eCapMqsFrameFlagUnsignedFrame = 0x8,
	}
}
