// Stand-in for the recorder SDK's nucleus information (ValnebexDotNet): where the recorder runs.
using System.Net;

namespace ValnebexDotNet
{
	public class MqsNucleusInfo
	{
		public IPAddress nucleusIP;

		public MqsNucleusInfo(IPAddress nucleusIP)
		{
			this.nucleusIP = nucleusIP;
		}
	}
}
