// Stand-in for the recorder SDK's frame details (ValnebexDotNet): a frame's time and flags.
using System;

namespace ValnebexDotNet
{
	public class MqsFrameDetails
	{
		public DateTime FrameTime { get; private set; }
		public MqsFrameFlags FrameFlags { get; private set; }

		public MqsFrameDetails(DateTime frameTime, MqsFrameFlags frameFlags)
		{
			FrameTime = frameTime;
			FrameFlags = frameFlags;
		}
	}
}
