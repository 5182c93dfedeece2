// Stand-in for the recorder SDK's archiving progress (ValnebexDotNet).
namespace ValnebexDotNet
{
	public enum MqsArchivingStage
	{
		Transferring,
		Indexing,
		Writing,
	}

	public class ArchivingProgressData
	{
		public string siteName;
		public string deviceName;
		public MqsArchivingStage stage;
		/// <summary>Percent of the whole archive done, 0..100.</summary>
		public double percentForArchive;

		public ArchivingProgressData(string siteName, string deviceName, MqsArchivingStage stage, double percentForArchive)
		{
			this.siteName = siteName;
			this.deviceName = deviceName;
			this.stage = stage;
			this.percentForArchive = percentForArchive;
		}
	}
}
