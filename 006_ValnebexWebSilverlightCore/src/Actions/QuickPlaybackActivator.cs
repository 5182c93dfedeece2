/*
 * A playback camera is rewound and restarted in place, a live camera is copied into a new playback
 * camera in the matrix, and other devices are ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.Actions.Utilities;
using Valnebex.Web.Silverlight.Core.Controls;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.Streams;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    /// <summary>
    /// Quick playback from a video tile's menu: a live camera's recording from the given number
    /// of seconds back opens in the matrix beside it; a playback camera jumps back that far.
    /// </summary>
    public class QuickPlaybackActivator
    {
        public void Activate(int seconds, object device, object menu)
        {
            // Local time now minus seconds: 30 gives a start half a minute ago.
            DateTime initTime = DateTime.Now.AddSeconds(-seconds);

            PlaybackCamera playbackCamera = device as PlaybackCamera;
            LiveCamera liveCamera = device as LiveCamera;
            if (playbackCamera != null)
            {
                playbackCamera.InitTime = initTime;
                playbackCamera.IsPaused = false;
                StreamsManager.Instance.ResetVideoDisplay(playbackCamera);
                StreamsManager.Instance.ActivatePlaybackCamera(playbackCamera);
            }
            else if (liveCamera != null)
            {
                // The matrix is looked up by name from the application's root visual; if it is not
                // found, nothing is added.
                VideoMatrix videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
                if (videoMatrix != null)
                {
                    // AddItem puts it in the current tile if that is empty, else in the first
                    // empty shown tile, else in place of the current tile's device.
                    videoMatrix.AddItem(new PlaybackCamera
                    {
                        AssistantName = liveCamera.SiteName,
                        InitTime = initTime,
                        Name = liveCamera.Name,
                        Uri = liveCamera.Uri,
                        SiteName = liveCamera.SiteName
                    });
                }
            }

            // Runs for every kind of device, so the menu closes even when nothing was started.
            ContextMenu contextMenu = menu as ContextMenu;
            if (contextMenu != null)
                contextMenu.IsOpen = false;
        }
    }
}
