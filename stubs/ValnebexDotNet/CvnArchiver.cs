// Stand-in for the recorder SDK's archiver base (ValnebexDotNet): the progress event of an archive run.
namespace ValnebexDotNet
{
	public class CvnArchiver
	{
		public delegate void ArchivingProgressEventHandler(ArchivingProgressData progress, MqsResult result);

		/// <summary>Raised from the archiver's worker thread.</summary>
		public event ArchivingProgressEventHandler ArchivingProgressEvent;

		protected void RaiseProgress(ArchivingProgressData progress, MqsResult result)
		{
			ArchivingProgressEventHandler handler = ArchivingProgressEvent;
			if (handler != null)
				handler(progress, result);
		}
	}
}
