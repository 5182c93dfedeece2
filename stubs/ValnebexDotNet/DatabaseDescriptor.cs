// Stand-in for the recorder SDK's database descriptor (ValnebexDotNet): which database on which site.
namespace ValnebexDotNet
{
	public class DatabaseDescriptor
	{
		public MqsSiteAddress siteAddress;
		public MqsDBInformation dbInformation;

		public DatabaseDescriptor(MqsSiteAddress siteAddress, MqsDBInformation dbInformation)
		{
			this.siteAddress = siteAddress;
			this.dbInformation = dbInformation;
		}
	}
}
