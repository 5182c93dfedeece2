// Stand-in for the recorder SDK's time pair (ValnebexDotNet): a time range, e.g. a playback's limits.
using System;

namespace ValnebexDotNet
{
	public class TimePair
	{
		public DateTime time1;
		public DateTime time2;
	}
}
