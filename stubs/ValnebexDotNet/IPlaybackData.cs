// Stand-in for the recorder SDK's playback data (ValnebexDotNet): what a playback shows now and what it plays.
using System;
using System.Net;

namespace ValnebexDotNet
{
	public interface IPlaybackData
	{
		/// <summary>The frame at the position; null before the playback is activated.</summary>
		MqsFrameDetails CurrentFrameDetails { get; }
		MqsDBPosition CurrentDBPosition { get; }
		DateTime InitTime { get; }
		MqsDeviceAddress DeviceAddress { get; }
		MqsSiteType DBSiteType { get; }
		MqsSiteID DBSiteID { get; }
		IPAddress DBSiteIP { get; }
		MqsDBInformation DBInformation { get; }
	}
}
