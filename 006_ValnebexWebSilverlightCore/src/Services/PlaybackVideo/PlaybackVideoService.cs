/*
 * Changes a device's playback speed or pauses its stream by sending a form-style state string as a
 * PUT to its stream resource, then reports the outcome through static events. Each request packs
 * its parameters into a PlaybackRequestInfo, which HttpUtil passes back as the callback state. The
 * reply handler echoes the device context, step and speed to PlayCompleted or PauseCompleted
 * subscribers, together with the success flag from ResponseHelper. The public methods return
 * before any reply arrives.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;
using Valnebex.Web.Silverlight.Core.Utilities.HTTP;
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.Services.PlaybackVideo
{
	public class PlaybackVideoService
	{
		#region Public Methods

		public static bool RequestChangePlaybackSpeed(UInt64 deviceContext, int playStep, UInt32 playSpeed, UInt64 timestamp)
		{
			string url = string.Format("{0}stream/{1}", SourceHost.BasicUrl, deviceContext);

			// For example, step 1, speed 2 and timestamp 5000 give
			// state=Play&step=1&speed=2&starttime=5000; the state is always Play, so resuming from
			// pause also goes through this method.
			string webData = string.Format("state=Play&step={0}&speed={1}&starttime={2}", playStep, playSpeed, timestamp);

            PlaybackRequestInfo info = new PlaybackRequestInfo()
            {
                DeviceContext = deviceContext,
                PlaySpeed = playSpeed,
                PlayStep = playStep
            };

			HttpUtil.RequestGetWebResponse(url, HttpUtil.PUT, webData, null, OnReplyChangePlaybackSpeed, info);
			return true; // status is returned async - should not wait for reply
		}

		public static bool RequestPausePlayback(UInt64 deviceContext)
		{
			string url = string.Format("{0}stream/{1}", SourceHost.BasicUrl, deviceContext);

			string webData = "state=Pause";

            PlaybackRequestInfo info = new PlaybackRequestInfo()
            {
                DeviceContext = deviceContext
            };

			HttpUtil.RequestGetWebResponse(url, HttpUtil.PUT, webData, null, OnReplyPausePlayback, info);
			return true; // status is returned async - should not wait for reply
		}

		#endregion Public Methods

		#region Public Events

		/// <summary>
		/// The handler signatures carry no sender; nDviceContext identifies which device's stream
		/// the reply is for.
		/// </summary>
		public delegate void PauseCompletedEventHandler(bool bSuccess, UInt64 nDviceContext);
		public static event PauseCompletedEventHandler PauseCompleted;

		public delegate void PlayCompletedEventHandler(bool bSuccess, UInt64 nDviceContext, int nPlayStep, UInt32 nPlaySpeed);
		public static event PlayCompletedEventHandler PlayCompleted;

		#endregion Public Events

		#region Private methods

		#region Handle HTTP Replies

        /// <summary>
        /// Holds the request parameters for the reply handler, because the reply itself is only
        /// checked for success.
        /// </summary>
        private class PlaybackRequestInfo
        {
            public UInt64 DeviceContext { get; set; }
            public int PlayStep { get; set; }
            public UInt32 PlaySpeed { get; set; }
        }

 		private static void OnReplyChangePlaybackSpeed(WebResponse webResponse, object state)
		{
            // The state is the PlaybackRequestInfo built by RequestChangePlaybackSpeed, so the as
            // cast matches.
            PlaybackRequestInfo info = state as PlaybackRequestInfo;
			Response response = ResponseHelper.GetResponseFromWebResponse(webResponse);
			bool bSuccess = ResponseHelper.IsResponseOk(response);
            if (PlayCompleted != null) PlayCompleted(bSuccess, info.DeviceContext, info.PlayStep, info.PlaySpeed);
		}

		private static void OnReplyPausePlayback(WebResponse webResponse, object state)
		{
            PlaybackRequestInfo info = state as PlaybackRequestInfo;
			Response response = ResponseHelper.GetResponseFromWebResponse(webResponse);
			bool bSuccess = ResponseHelper.IsResponseOk(response);
            if (PauseCompleted != null) PauseCompleted(bSuccess, info.DeviceContext);
		}
		#endregion Handle HTTP Replies

		#endregion Private methods
	}
}
