using System;
using System.Collections.Generic;
using System.Net;
using ValnebexDotNet;

namespace ArchivePlayer
{
    /// <summary>Interface for the playback controller.</summary>
    public interface IPlaybackController
    {
        /// <summary>
        /// Adds a playback device.
        /// </summary>
        MqsResult AddPlaybackDevice(CapDeviceInfo devInfo, IPAddress AssistantSiteIp, MqsSiteType AssistantSiteType, MqsSiteID AssistantSiteId, MqsDBInformation dbInfo);

        /// <summary>
        /// Adds multiple playback devices. 
        /// </summary>
        MqsResult AddPlaybackDevices(List<CapDeviceInfo> devices, IPAddress AssistantSiteIp, MqsSiteType AssistantSiteType, MqsSiteID AssistantSiteId, MqsDBInformation dbInfo);

        /// <summary>
        /// Removes the playback device.
        /// </summary>
        MqsResult RemovePlaybackDevice(CapDeviceInfo devInfo);

        /// <summary>
        /// Requests to get the next frame.
        /// </summary>
        MqsResult RequestGetNextFrame();

        /// <summary>
        /// Requests to get the previous frame.
        /// </summary>
        MqsResult RequestGetPreviousFrame();

        /// <summary>
        /// Requests to play in a particular speed and direction.
        /// </summary>
        /// <param name="nPlayStep">1 for forward, -1 for backward playback.</param>
        /// <param name="nSpeedPercent">The speed percentage.</param>
        MqsResult RequestPlay(int nPlayStep, uint nSpeedPercent);

        /// <summary>
        /// Requests to stop the ongoing play.
        /// </summary>
        MqsResult RequestStopPlay();

        /// <summary>
        /// Requests to move the playback to a particular time.
        /// </summary>
        /// <param name="time">Time to be moved to.</param>
        MqsResult RequestMovePlaybackToTime(DateTime time);
    }
}
