using System;
using System.Windows.Media;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

using Valnebex.Web.Silverlight.Core.Streams.Audio;
using Valnebex.Web.Silverlight.Core.Streams.Images;
using Valnebex.Web.Silverlight.Core.Streams.Video;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel;

namespace Valnebex.Web.Silverlight.Core.Streams
{
    /// <summary>
    /// Keeps at most one Stream per device object in _streamsList, matched by reference equality;
    /// streams are removed on failed activation or deactivation and whenever a stream reports a
    /// failed activation or any deactivation.
    /// </summary>
    public class StreamsManager
    {
        #region Writeable Public Properties

        /// <summary>
        /// The instance of the stream manager singleton
        /// </summary>
        public static StreamsManager Instance
        {
            get
            {
                // Locking on the type object serialises creation, so concurrent first calls still
                // get a single instance.
                lock (typeof(StreamsManager))
                {
                    if (s_instance == null)
                        s_instance = new StreamsManager();

                    return s_instance;
                }
            }
        }

        /// <summary>
        /// Only drops the reference; existing streams are not deactivated and the next Instance
        /// call builds an empty manager with a fresh list.
        /// </summary>
        public static void Destroy()
        {
            lock (typeof(StreamsManager))
            {
                s_instance = null;
            }
        }

        /// <summary>
        /// Called when a stream is activated
        /// </summary>
        public event StreamActivatedEventhandler StreamActivated;

        /// <summary>
        /// Called when a stream is activated from streams activators
        /// </summary>
        public event StreamActivatedEventhandler StreamActivatedFromActivator;

        /// <summary>
        /// Called when a stream is deactivated
        /// </summary>
        public event StreamDeactivatedEventhandler StreamDeactivated;

        /// <summary>
        /// Event delegate for the StreamActivated event
        /// </summary>
        public delegate void StreamActivatedEventhandler(object device, bool bSuccess);

        /// <summary>
        /// Event delegate for the StreamDeactivated event
        /// </summary>
        public delegate void StreamDeactivatedEventhandler(object device, bool bSuccess);

        #endregion

        #region Private Members

        List<Stream> _streamsList = null;

        IsolatedStorageFile _isoFile = null;

        /// <summary>
        /// Instance of the singleton streams manager
        /// </summary>
        static StreamsManager s_instance = null;

        #endregion


        #region Constructors
        StreamsManager()
        {
            _streamsList = new List<Stream>();
            // Obtained once per manager instance; IncreaseIsoFileQuota and IsoFile both work on
            // this same store (the application's user store: per assembly outside Silverlight).
            _isoFile = IsolatedStorageFile.GetUserStoreForAssembly();
        }

        #endregion


        #region Constant Public Properties

        /// <summary>
        /// Gets the isolated storage file linked with the stream manager
        /// </summary>
        public IsolatedStorageFile IsoFile { get { return _isoFile; } }

        #endregion


        #region Public Methods

        /// <summary>
        /// Activate a live video stream
        /// </summary>
        /// <param name="liveCamera"></param>
        /// <param name="nQuality"></param>
        /// <param name="nForceFlags"></param>
        /// <returns></returns>
        public bool ActivateLiveVideo(LiveCamera liveCamera, ulong nQuality, ulong nForceFlags)
        {
            //get the live camera stream
            LiveVideoStream liveVideoStream = null;
            // Only a stream already registered for this exact camera object is reused; a stream of
            // another type for the same device yields null here and a second entry is added.
            liveVideoStream = FindStreamForDevice(liveCamera) as LiveVideoStream;

            if (liveVideoStream == null)
            {
                liveVideoStream = new LiveVideoStream() { Device = liveCamera };
                liveVideoStream.Activated += OnLiveVideoActivated;
                liveVideoStream.Deactivated += OnLiveVideoDeactivated;

                lock (_streamsList) 
                {
                    _streamsList.Add(liveVideoStream);
                }
            }

            // An already active stream is left untouched and reported as false, so callers cannot
            // tell "already running" from "failed".
            if (liveVideoStream.CurrentState == Stream.State.Activated)
                return false;

            //set the generic activation params for live video streams
            liveVideoStream.ActivateParams = new LiveVideoActivateParams()
            {
                Quality = nQuality,
                Mode = 82,
                FPS = 25,
                Force = nForceFlags
            };

            //activate the device
            bool bActivate = liveVideoStream.Activate();

            //couldn't activate, remove the device from streams list
            if (!bActivate)
            {
                // A stream that refused to start is dropped so the next call builds a fresh one
                // instead of reusing its state.
                lock (_streamsList) 
                {
                    _streamsList.Remove(liveVideoStream);
                    return false;
                }
            }

            return bActivate;
        }

        public bool ChangeParamsForLiveCamera(LiveCamera liveCamera, ulong nQuality)
        {
            Stream liveVideoStream = null;
            // Only existing live video streams can be retuned; nothing is created here.
            liveVideoStream = FindStreamForDevice(liveCamera) as LiveVideoStream;

            if (liveVideoStream == null)
                return false;

            //Not change the params if the camera already use these params
            LiveVideoActivateParams liveActivateParams = liveVideoStream.ActivateParams as LiveVideoActivateParams;
            // Unchanged quality returns false without a device request, so false also means
            // "nothing to do".
            if (liveActivateParams.Quality == nQuality)
                return false;

            // The params object held by the stream is mutated in place, so the stored quality
            // changes even if ChangeParams then fails.
            liveActivateParams.Quality = nQuality;

            //request the device
            return liveVideoStream.ChangeParams(liveActivateParams);
        }

        public MediaStreamSource GetStreamSource(object device)
        {
            return FindStreamForDevice(device);
        }

        /// <summary>
        /// A group stream carries separate video and audio sources; any other stream is returned as
        /// its own source, or null when no stream exists.
        /// </summary>
        public MediaStreamSource GetVideoStreamSource(object device)
        {
            Stream direct = FindStreamForDevice(device);

            if (direct is PlaybackGroupStream)
                return ((PlaybackGroupStream)direct).GetVideoMediaStreamSource();

            return direct;
        }

        public MediaStreamSource GetAudioStreamSource(object device)
        {
            Stream direct = FindStreamForDevice(device);

            if (direct is PlaybackGroupStream)
                return ((PlaybackGroupStream)direct).GetAudioMediaStreamSource();

            return direct;
        }


        /// <summary>
        /// Activate a Playback camera
        /// </summary>
        /// <param name="playbackCamera"></param>
        /// <returns></returns>
        public bool ActivatePlaybackCamera(PlaybackCamera playbackCamera)
        {
            PlaybackStream playbackVideoStream = null;
            playbackVideoStream = FindStreamForDevice(playbackCamera) as PlaybackStream;

            // Unlike live streams there is no already-activated check, so calling this again
            // re-activates the existing stream with the camera's current InitTime.
            if(playbackVideoStream == null)
            {
                playbackVideoStream = new PlaybackStream() { Device = playbackCamera };
                playbackVideoStream.Activated += OnPlaybackVideoActivated;
                playbackVideoStream.Deactivated += OnPlaybackVideoDeactivated;

                lock (_streamsList)
                {
                    _streamsList.Add(playbackVideoStream);
                }
            }


            // Params are rebuilt on every call so a new InitTime or assistant is always picked up.
            playbackVideoStream.ActivateParams = new PlaybackVideoActivateParams()
            {
                AssistantUri = playbackCamera.AssistantName,
                InitTime = playbackCamera.InitTime
            };

            bool bActivate = playbackVideoStream.Activate();

            if (!bActivate)
            {
                lock (_streamsList)
                {
                    _streamsList.Remove(playbackVideoStream);
                    return false;
                }
            }

            return bActivate;
        }

        /// <summary>
        /// Activate a playback camera group
        /// </summary>
        /// <param name="playbackGroup"></param>
        /// <returns></returns>
        public bool ActivatePlaybackGroup(PlaybackGroup playbackGroup)
        {
            PlaybackGroupStream playbackStream = null;
            playbackStream = FindStreamForDevice(playbackGroup) as PlaybackGroupStream;

            if (playbackStream == null)
            {
                playbackStream = new PlaybackGroupStream() { Device = playbackGroup };
                playbackStream.Activated += OnPlaybackVideoActivated;
                playbackStream.Deactivated += OnPlaybackVideoDeactivated;

                lock (_streamsList)
                {
                    _streamsList.Add(playbackStream);
                }
            }

            // The group's assistant comes from its Camera, so playbackGroup.Camera must be
            // non-null.
            playbackStream.ActivateParams = new PlaybackVideoActivateParams()
            {
                AssistantUri = playbackGroup.Camera.AssistantName,
                InitTime = playbackGroup.InitTime
            };

            bool bActivate = playbackStream.Activate();

            if (!bActivate)
            {
                lock (_streamsList)
                {
                    _streamsList.Remove(playbackStream);
                    return false;
                }
            }

            return bActivate;
        }

        /// <summary>
        /// Returns the first matching stream's result; false when no stream is registered for the
        /// device.
        /// </summary>
        public bool ResetVideoDisplay(object device)
        {
            lock (_streamsList)
            {
                foreach (Stream stream in _streamsList)
                {
                    if (stream.Device == device)
                        return stream.ResetDisplay();
                }
            }
            return false;
        }

        /// <summary>
        /// Activate a live audio stream
        /// </summary>
        /// <param name="liveMicrophone">the live microphone</param>
        /// <returns></returns>
        public bool ActivateLiveAudio(LiveMicrophone liveMicrophone)
        {
            //get the live microphone stream
            LiveAudioStream liveAudioStream = null;
            // Same lookup as FindStreamForDevice, done inline; a non-audio stream for this device
            // gives null and a new audio stream is added alongside it.
            lock (_streamsList)
            {
                for (int i = 0; i < _streamsList.Count; i++)
                {
                    if (_streamsList[i].Device == liveMicrophone)
                    {
                        liveAudioStream = _streamsList[i] as LiveAudioStream;
                        break;
                    }
                }
            }

            if (liveAudioStream == null)
            {
                liveAudioStream = new LiveAudioStream() { Device = liveMicrophone };
                liveAudioStream.Activated += OnLiveAudioActivated;
                liveAudioStream.Deactivated += OnLiveAudioDeactivated;

                lock (_streamsList)
                {
                    _streamsList.Add(liveAudioStream);
                }
            }

            
            // An already active microphone reports false, as for live video.
            if (liveAudioStream.CurrentState == Stream.State.Activated)
                return false;

            //activate the device
            bool bActivate = liveAudioStream.Activate();

            //couldn't activate, remove the device from streams list
            if (!bActivate)
            {
                lock (_streamsList)
                {
                    _streamsList.Remove(liveAudioStream);
                    return false;
                }
            }

            return bActivate;
        }

        /// <summary>
        /// Deactivate a live video/audio
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool DeactivateStream(object device)
        {
            Stream liveStream = null;
            lock (_streamsList)
            {
                for (int i = 0; i < _streamsList.Count; i++)
                {
                    if (_streamsList[i].Device == device)
                    {
                        liveStream = _streamsList[i];
                        break;
                    }
                }
            }
            
            // Unknown devices report false without raising StreamDeactivated.
            if (liveStream == null)
                return false;

            //deactivate the device
            bool bDeactivate = liveStream.Deactivate();

            //couldn't deactivate, remove the device from streams list
            if (!bDeactivate)
            {
                lock (_streamsList)
                {
                    // Even when Deactivate fails the stream is forgotten, so a later activation
                    // starts from a new stream.
                    _streamsList.Remove(liveStream);
                    return false;
                }
            }

            return bDeactivate;
        }

        /// <summary>
        /// Play forward/backward a playback video stream (specific to playback sessions)
        /// </summary>
        public bool RequestChangePlaybackSpeed(object playbackDevice, int nPlayStep, uint nSpeed)
        {
            Stream playback = FindStreamForDevice(playbackDevice);

            if (playback == null)
                return false;

            // Only streams implementing IPlaybackManager support speed changes; live streams
            // return false.
            if (playback is IPlaybackManager)
                return ((IPlaybackManager)playback).RequestChangePlaybackSpeed(nPlayStep, nSpeed);

            return false;
        }

        /// <summary>
        /// Pause a playback video stream (specific to playback sessions)
        /// </summary>
        public bool RequestPausePlayback(object playbackDevice)
        {
            Stream playback = FindStreamForDevice(playbackDevice);

            if (playback == null)
                return false;

            if (playback is IPlaybackManager)
                return ((IPlaybackManager)playback).RequestPausePlayback();

            return false;
        }

        /// <summary>
        /// Increase the isoFile quota to get the BIP images
        /// </summary> 
        /// <returns>Success or not of the operation</returns>
        public bool IncreaseIsoFileQuota()
        {
            if (_isoFile != null)
            {
                try
                {
                    // Requested quota is 20,000,000 bytes (about 19 MB); any exception, such as a
                    // call outside a user-initiated event, is reported as false.
                    return _isoFile.IncreaseQuotaTo(20000000L);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return false;
        }

        #endregion

        #region Private Methods

        #region Event Handlers
        /// <summary>
        /// Handle the activated event of the live video stream
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="bSuccessful"></param>
        private void OnLiveVideoActivated(Stream sender, bool bSuccessful)
        {
            // Assumes live streams always carry a LiveDevice; a null here would throw when the
            // state is set below.
            LiveDevice device = sender.Device as LiveDevice;

            //raise the event back to the outside of the stream compoentns
            if(StreamActivated != null)
                StreamActivated(sender.Device, bSuccessful);

            // Both events fire for every activation result, before the device state is updated, so
            // handlers still see the previous ConnectionState.
            if(StreamActivatedFromActivator != null)
                StreamActivatedFromActivator(sender.Device, bSuccessful);

            if (bSuccessful)
            {
                //update the device state to Active
                device.ConnectionState = ConnectionState.Active;
            }
            else
            {
                //update the device state to Connected (still connected, but not activated)
                device.ConnectionState = ConnectionState.Connected;

                //remove the current stream from the streams list
                lock (_streamsList)
                {
                    // Removal happens after the events fire, so handlers can still look up the
                    // stream.
                    _streamsList.Remove(sender);
                }
            }
        }

        
        /// <summary>
        /// Handle the deactivated event of the live video stream
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="bSuccessful"></param>
        public void OnLiveVideoDeactivated(Stream sender, bool bSuccessful)
        {
            // Fires on every deactivation, successful or not, and the device always returns to
            // Connected.
            LiveDevice device = sender.Device as LiveDevice;

            //raise the event back to the outside of the stream compoentns
            if(StreamDeactivated != null)
                StreamDeactivated(sender.Device, bSuccessful);

            device.ConnectionState = ConnectionState.Connected;

            lock (_streamsList)
            {
                _streamsList.Remove(sender);
            }
        }

        /// <summary>
        /// Handle the activated event of the playback video stream
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="bSuccessful"></param>
        private void OnPlaybackVideoActivated(Stream sender, bool bSuccessful)
        {
            //raise the event back to the outside of the stream compoentns
            if(StreamActivated != null)
                StreamActivated(sender.Device, bSuccessful);

            if(StreamActivatedFromActivator != null)
                StreamActivatedFromActivator(sender.Device, bSuccessful);

            // Playback devices have no ConnectionState to update; only failed activations are
            // removed from the list.
            if (!bSuccessful)
            {
                lock (_streamsList)
                {
                    _streamsList.Remove(sender);
                }
            }

        }

        /// <summary>
        /// Handle the deactivated event of the playback video stream
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="bSuccessful"></param>
        public void OnPlaybackVideoDeactivated(Stream sender, bool bSuccessful)
        {
            //raise the event back to the outside of the stream compoentns
            if(StreamDeactivated != null)
                StreamDeactivated(sender.Device, bSuccessful);

            lock (_streamsList)
            {
                _streamsList.Remove(sender);
            }

        }

        /// <summary>
        /// Handle the activated event of the live audio stream
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="bSuccessful"></param>
        private void OnLiveAudioActivated(Stream sender, bool bSuccessful)
        {
            // Mirrors OnLiveVideoActivated for microphones; the device must be a LiveDevice.
            LiveDevice device = sender.Device as LiveDevice;

            //raise the event back to the outside of the stream compoentns
            if(StreamActivated != null)
                StreamActivated(sender.Device, bSuccessful);

            if(StreamActivatedFromActivator != null)
                StreamActivatedFromActivator(sender.Device, bSuccessful);

            if (bSuccessful)
            {
                //update the device state to Active
                device.ConnectionState = ConnectionState.Active;
            }
            else
            {
                //update the device state to Connected (still connected, but not activated)
                device.ConnectionState = ConnectionState.Connected;

                //remove the current stream from the streams list
                lock (_streamsList)
                {
                    _streamsList.Remove(sender);
                }
            }
        }

        /// <summary>
        /// Handle the deactivated event of the live audio stream
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="bSuccessful"></param>
        private void OnLiveAudioDeactivated(Stream sender, bool bSuccessful)
        {
            LiveDevice device = sender.Device as LiveDevice;

            //raise the event back to the outside of the stream compoentns
            if (StreamDeactivated != null)
                StreamDeactivated(sender.Device, bSuccessful);

            // The device always falls back to Connected whatever the deactivation result.
            device.ConnectionState = ConnectionState.Connected;

            lock (_streamsList)
            {
                _streamsList.Remove(sender);
            }
        }

        #endregion

        /// <summary>
        /// Reference comparison on Device; returns the first match or null, never creating a
        /// stream.
        /// </summary>
        private Stream FindStreamForDevice(object device)
        {
            lock (_streamsList)
            {
                foreach (Stream stream in _streamsList)
                {
                    if (stream.Device == device)
                        return stream;
                }
            }
            return null; ;
        }
        #endregion
        
    }
}
