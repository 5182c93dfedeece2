// Stand-in for the recorder SDK's database position statuses (ValnebexDotNet): the state of a playback's read
// position. Spellings of one status are aliases.
namespace ValnebexDotNet
{
	public enum MqsDBPositionStatus
	{
		/// <summary>Opened at its start time; no frame read yet.</summary>
		MQS_DB_POSITION_STARTED = 0,
		/// <summary>On a frame, moved there by a step or a seek.</summary>
		MQS_DB_POSITION_PAUSED = 1,
		/// <summary>On a frame, while the group plays.</summary>
		MQS_DB_POSITION_PLAYING = 2,
		/// <summary>Playing stopped at the end of the data.</summary>
		eCapMqsDBPositionStatusStopped = 3,
		/// <summary>A step reached the last frame; there is no next one.</summary>
		eCapMqsDBPositionStatusPlayFinished = 4,
		MQS_DB_POSITION_CLOSING = 5,
		/// <summary>Deactivated.</summary>
		MQS_DB_POSITION_CLOSED = 6,
		eCapMqsDBPositionStatusFinished = MQS_DB_POSITION_CLOSED,
	}
}
