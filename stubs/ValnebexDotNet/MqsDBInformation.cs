// Stand-in for the recorder SDK's database information (ValnebexDotNet).
namespace ValnebexDotNet
{
	public class MqsDBInformation
	{
		public string serverName;
		public string name;
		public string fullPath;
		public bool isArchive;

		public MqsDBInformation(string serverName, string name, string fullPath, bool isArchive)
		{
			this.serverName = serverName;
			this.name = name;
			this.fullPath = fullPath;
			this.isArchive = isArchive;
		}
	}
}
