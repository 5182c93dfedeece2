/*
 * Two stream kinds, AudioStream 0 and VideoStream 1, each with HelpInfo text pointing to its help
 * page; VideoStream.Type returns the second.
 */
using JALNOBEX.WebApi.Attributes;

namespace JALNOBEX.AppServer.Types.Streams
{
    //===============================================================================================================================
    public enum StreamType
	{
		[HelpInfo("For more information on this stream type see: <a href='/AppServer/api/v1/help?apiId=GET-audio-streams'>audio-streams</a>")]
        AudioStream = 0,
		[HelpInfo("For more information on this stream type see: <a href='/AppServer/api/v1/help?apiId=GET-video-streams'>video-streams</a>")]
		VideoStream = 1,
	}
}
