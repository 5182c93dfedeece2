// Stand-in for the recorder SDK's frame flags (ValnebexDotNet), as the video area reads them. The same bits
// are read through MqsFrameFlag by the authentication checker; a bit named in both is one value.
using System;

namespace ValnebexDotNet
{
	[Flags]
	public enum MqsFrameFlags
	{
		/// <summary>The frame carries an authentication signature (MqsFrameFlag.eCapMqsFrameFlagSignedProtocol).</summary>
		MQS_FF_HAS_AUTH = 0x1,
		/// <summary>The signature was checked and is right (MqsFrameFlag.eCapMqsFrameFlagAuthenticated).</summary>
		MQS_FF_AUTH_PASSED = 0x2,
		/// <summary>The signature was checked and is wrong.</summary>
		MQS_FF_AUTH_FAILED = 0x4,
	}
}
