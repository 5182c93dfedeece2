// Stand-in for the recorder SDK's database position (ValnebexDotNet): the state of a playback's read position.
namespace ValnebexDotNet
{
	public class MqsDBPosition
	{
		public MqsDBPositionStatus status;

		public MqsDBPosition(MqsDBPositionStatus status)
		{
			this.status = status;
		}
	}
}
