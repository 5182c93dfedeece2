// Stand-in for the recorder SDK's move types (ValnebexDotNet). Spellings of one move are aliases.
namespace ValnebexDotNet
{
	public enum MqsMoveType
	{
		/// <summary>One frame forward.</summary>
		MQS_MOVE_FORWARD_1 = 1,
		eCapMqsMoveTypeNextFrame = MQS_MOVE_FORWARD_1,
		/// <summary>One frame backward.</summary>
		MQS_MOVE_BACKWARD_1 = 2,
		/// <summary>Forward as far as the data goes: to the last frame.</summary>
		MQS_MOVE_FORWARD = 3,
		/// <summary>Backward as far as the data goes: to the first frame.</summary>
		MQS_MOVE_BACKWARD = 4,
	}
}
