/*
 * Opens a live camera stream in the video matrix for the site and device named by the inherited
 * properties, and can move a PTZ camera to a preset once its stream reports activation. Activate
 * builds a device straight from the Device URI when ShouldSkipLiveTree is set. Otherwise it looks
 * the device up in the live tree, asks the base class to load sites and devices when it is
 * missing, and resumes in OnReplyFindLiveDevice. StartDevice adds the device to the matrix and
 * subscribes StreamActivated to the streams manager. That handler unsubscribes itself on its first
 * call and then sends the preset command.
 */
using System;
using System.Windows;
using Valnebex.Web.Silverlight.Core.Controls;
using Valnebex.Web.Silverlight.Core.Actions.Utilities;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.PTZ;
using Valnebex.Web.Silverlight.Core.Services.PtzCameraManagement;
using Valnebex.Web.Silverlight.Core.Streams;


namespace Valnebex.Web.Silverlight.Core.Utilities.Activators
{
    public class LiveStreamActivator : StreamActivator
    {
        bool _bMoveToPreset;
        uint _nPresetNumber;
        /// <summary>
        /// Set by StartDevice so that StreamActivated acts on the device this activator added
        /// rather than on the object the event passes in.
        /// </summary>
        LiveDevice _activatedLiveDevice;

        public bool MoveToPreset
        {
            get { return _bMoveToPreset; }
            set { _bMoveToPreset = value; }
        }

        /// <summary>
        /// When true, Activate never reads LiveRoot or calls the live tree services; the device is
        /// built only from the Device string.
        /// </summary>
        bool _shouldSkipLiveTree = false;

        public bool ShouldSkipLiveTree
        {
            get { return _shouldSkipLiveTree; }
            set { _shouldSkipLiveTree = value; }
        }

        public uint PresetNumber
        {
            get { return _nPresetNumber; }
            set { _nPresetNumber = value; }
        }

        public LiveDevice ActivatedLiveDevice
        {
            get { return _activatedLiveDevice; }
            set { _activatedLiveDevice = value; }
        }

        public override void Activate()
        {
            // For Ptz, can be either Valnebex.Web.Silverlight.Core.DomainModel.LiveTree.LivePtzCamera 
            // or Valnebex.Web.Silverlight.Core.DomainModel.LiveTree.LiveSimpleCamera
            // Since we get the device uri from the callback via HandleOpenSite, we need to spoof the device
            // since the live TW won't be used
            if (ShouldSkipLiveTree) 
            {
                if (string.IsNullOrEmpty(Device))
                {
                    RaiseActivated(false);
                    return;
                }

                LiveDevice newDevice = null;
                // Only URIs containing one of the two markers are accepted. A $Ptz$ URI is
                // rewritten before it is stored back into Device and used as the camera Uri, so
                // "a$Ptz$b" becomes "a$Camera$b".
                if (Device.Contains("$Ptz$"))
                {
                    Device = Device.Replace("$Ptz$", "$Camera$");
                    newDevice = new LivePtzCamera { Uri = Device };
                }
                else if (Device.Contains("$Camera$"))
                {
                    newDevice = new LiveSimpleCamera { Uri = Device };
                }

                if (newDevice == null)
                {
                    RaiseActivated(false);
                }
                else
                {
                    StartDevice(newDevice);
                }
            }
            else 
            {
                // This function assumes Live sites and devices are populated.
                LiveDevice liveDevice = FindLiveDevice();
                if (liveDevice == null)
                    RequestFindLiveDevice();
                else
                    StartDevice(liveDevice);
            }
        }

        protected override void OnReplyFindLiveDevice(LiveDevice liveDevice)
        {
            if (liveDevice != null)
                StartDevice(liveDevice);
            else
                RaiseActivated(false);
        }

        private void StartDevice(LiveDevice liveDevice)
        {
            VideoMatrix videoMatrix = VisualHelpers.FindElementByName(System.Windows.Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            // A device already active in the matrix counts as success without being added again,
            // subscribed to or moved to a preset.
            if (videoMatrix.IsItemActive(liveDevice))
            {
                RaiseActivated(true);
            }
            else
            {
                ActivatedLiveDevice = liveDevice;
                // The handler is attached before AddItem, so an activation event raised while the
                // item is being added still reaches StreamActivated.
                Valnebex.Web.Silverlight.Core.Streams.StreamsManager.Instance.StreamActivatedFromActivator += new StreamsManager.StreamActivatedEventhandler(StreamActivated);
                if (Rect < 0)
                    videoMatrix.AddItem(liveDevice);
                else
                    videoMatrix.AddItem(liveDevice, Rect); 
                
                // Success is reported as soon as the item is added, before the stream itself
                // reports activation.
                RaiseActivated(true);
            }
        }

        private void StreamActivated(object device, bool bSuccess)
        {
            if (ActivatedLiveDevice != null)
                device = ActivatedLiveDevice;

            LivePtzCamera ptzCamera = device as LivePtzCamera;
            // Removing with a new delegate works because delegates compare by target and method,
            // so the handler runs once per subscription.
            StreamsManager.Instance.StreamActivatedFromActivator -= new StreamsManager.StreamActivatedEventhandler(StreamActivated);
            if (MoveToPreset && ptzCamera != null)
            {
                PtzCameraManagementService.Instance.RequestPerformPtzAction(ptzCamera.ContextId,
                                                                            PtzCommandEnum.MoveToPreset,
                                                                            PresetNumber, 0);
            }
        }
    }
}
