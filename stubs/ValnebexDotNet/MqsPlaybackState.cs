// Stand-in for the recorder SDK's playback group states (ValnebexDotNet).
namespace ValnebexDotNet
{
	public enum MqsPlaybackState
	{
		MQS_PLAYBACK_STOPPED = 0,
		MQS_PLAYBACK_PLAYING = 1,
		/// <summary>Forward play reached the end of the data.</summary>
		MQS_PLAYBACK_EOF = 2,
		/// <summary>Backward play reached the start of the data and waits there.</summary>
		MQS_PLAYBACK_PAUSED = 3,
	}
}
