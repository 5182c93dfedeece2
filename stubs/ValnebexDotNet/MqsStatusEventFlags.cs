// Stand-in for the recorder SDK's status event flags (ValnebexDotNet): which status events a settings
// object subscribes to.
using System;

namespace ValnebexDotNet
{
	[Flags]
	public enum MqsStatusEventFlags
	{
		SfNewBookmark = 0x1,
	}
}
