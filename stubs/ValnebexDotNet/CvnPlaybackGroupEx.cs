// Stand-in for the recorder SDK's playback group with synchronous moves (ValnebexDotNet), as
// 001_ArchivePlayer's authentication checker uses it from a worker thread.
namespace ValnebexDotNet
{
	public class CvnPlaybackGroupEx : CvnPlaybackGroup
	{
		public CvnPlaybackGroupEx(CvnRecorder2 recorder)
			: base(recorder, recorder.OnCallerContext)
		{
		}

		/// <summary>Moves the active playbacks at once, on the calling thread; Failure when none can move.</summary>
		public MqsResult MoveSync(MqsMoveType eMoveType)
		{
			return Move(eMoveType);
		}
	}
}
