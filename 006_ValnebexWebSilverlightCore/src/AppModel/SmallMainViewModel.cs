/*
 * Exposes a browser-scriptable view model that drives a grid of live and playback video streams
 * from start-up parameters and from page script calls. Initialize first lets SetParams apply
 * layout and overlay settings, then decodes credentials and queues a login activator and
 * per-device stream activators with ActivatorsManager. Most later public calls find the
 * "_videoMatrix" element in the visual tree and act on its selected item or on an item matched
 * against a stub camera. After a successful login, alarms delivered to HandleNewAlarm are buffered
 * in a locked, bounded queue that GetAlarm drains one entry per call. InitParams must be assigned
 * before Initialize runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using Valnebex.Web.Silverlight.Core.Actions.Utilities;
using Valnebex.Web.Silverlight.Core.Controls;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.DomainModel.Alarms;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.PTZ;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.DomainModel.Video;
using Valnebex.Web.Silverlight.Core.Events;
using Valnebex.Web.Silverlight.Core.Presentation;
using Valnebex.Web.Silverlight.Core.Services;
using Valnebex.Web.Silverlight.Core.Services.AuthenticationManagement;
using Valnebex.Web.Silverlight.Core.Services.PtzCameraManagement;
using Valnebex.Web.Silverlight.Core.Streams;
using Valnebex.Web.Silverlight.Core.Utilities.Activators;
using Valnebex.Web.Silverlight.Core.Utilities.HTTP;

namespace Valnebex.Web.Silverlight.Core.AppModel
{
    /// <summary>
    /// ScriptableType lets page script call the public members. The IEventHandler interface is how
    /// EventsManager delivers alarms to HandleNewAlarm once login succeeds.
    /// </summary>
    [DataTemplate("SmallMainViewTemplate")]
    [global::System.Windows.Browser.ScriptableType]
    public class SmallMainViewModel : MasterViewModel, IEventHandler
    {
        /// <summary>
        /// Upper bound on buffered alarms. When the queue holds 100 entries, HandleNewAlarm drops
        /// the oldest before adding, so the 101st alarm evicts the first one.
        /// </summary>
        private static int MAX_ALARMS = 100;
        /// <summary>
        /// Initialize probes index suffixes 0 through 15 only, so a key such as "LiveDevice16" is
        /// never read.
        /// </summary>
        private static int MAX_DEVICES_NUMBER = 16;

        /// <summary>
        /// Keys read by Initialize for the server base URL and the credentials. The password value
        /// is expected as Base64 of UTF-8 text.
        /// </summary>
        private static string SERVER_ADDRESS_KEY = "ServerAddress";
        private static string USER_NAME_KEY = "UserName";
        private static string PASSWORD_KEY = "Password";

        /// <summary>
        /// Prefixes that get a device index appended, for example "LiveDevice0". For any single
        /// index, a live entry wins over a playback entry, which wins over a playback-source entry.
        /// </summary>
        private static string LIVE_DEVICE_KEY = "LiveDevice";
        private static string PLAYBACK_DEVICE_KEY = "PlaybackDevice";
        private static string PLAYBACK_SOURCE_DEVICE_KEY = "PlaybackSourceDevice";
        


        /// <summary>
        /// Keys read by SetParams, which overrides the VideoSettings defaults set in the
        /// constructor.
        /// </summary>
        private static string MODE_KEY = "Mode";
        private static string ON_SCREEN_PTZ_KEY = "OnScreenPtzControl";
        private static string ON_SCREEN_PLAYBACK_KEY = "OnScreenPlaybackControl";
        private static string FORCE_FLAGS = "ForceFlags";

        /// <summary>
        /// Shared by HandleNewAlarm (producer) and GetAlarm (consumer). Every access locks on the
        /// queue itself.
        /// </summary>
        private Queue<Alarm> _alarmsQueue = new Queue<Alarm>();

        /// <summary>
        /// Single roots handed to every stream activator created here, so all streams started by
        /// this view model share the same live and playback trees.
        /// </summary>
        private LiveRoot _liveRoot = new LiveRoot{Name = "Root"};
        private PlaybackRoot _playbackRoot = new PlaybackRoot{Name = "Root"};

        /// <summary>
        /// Initialize and SetParams index this dictionary without a null check, so it must be set
        /// first or they throw.
        /// </summary>
        private IDictionary<string, string> _initParams;
        /// <summary>
        /// Writes defaults into the shared VideoSettings singleton. SetParams may later replace
        /// OverlayPtzControls, AllowPlaybackOnScreenControl and ForceFlags from init params.
        /// </summary>
        public SmallMainViewModel()
            : base()
        {
            // to make a legacy behavior 
            VideoSettings.OverlayPtzControls = true;
            VideoSettings.AllowQuickPlaybackOnly = true;
            VideoSettings.AllowMenuBarControl = false;
            VideoSettings.AllowPlaybackOnScreenControl = true;
            VideoSettings.ForceFlags = 0;
        }
        public LiveRoot LiveRoot
        {
            get { return _liveRoot; }
        }
        public VideoSettings VideoSettings
        {
            // Returns the process-wide instance, so settings changed here are seen by everything
            // else that reads VideoSettings.Intance.
            get { return VideoSettings.Intance; }
        }
        public IDictionary<string, string> InitParams
        {
            get { return _initParams; }
            set { _initParams = value; }
        }
        /// <summary>
        /// Runs SetParams first, then the server address and credentials. It stops before queuing
        /// any activators when no user name is given. Otherwise it queues the login activator ahead
        /// of the stream activators, then widens the grid to fit the streams it queued.
        /// </summary>
        public void Initialize()
        {
            int i = 0;
            string sSite, sDevice;
            string[] parts;
            string userName = string.Empty;
            string userPassword = string.Empty;

            // Read InitParams
            SetParams();

            // ----- Server param
            if (InitParams.ContainsKey(SERVER_ADDRESS_KEY))
            {
                // An empty value is ignored. A non-empty one gets a trailing slash if missing, so
                // "srv" becomes "srv/" before it is stored as the base URL.
                string sHost = InitParams[SERVER_ADDRESS_KEY];
                if (!string.IsNullOrEmpty(sHost))
                {
                    // Maybe non- proper host uri
                    if (sHost[sHost.Length - 1] != '/')
                        sHost += "/";

                    SourceHost.BasicUrl = sHost;
                }
            }

            // ----- User information
            if (InitParams.ContainsKey(USER_NAME_KEY))
                userName = InitParams[USER_NAME_KEY];

            if (InitParams.ContainsKey(PASSWORD_KEY))
            {
                // Invalid Base64 makes FromBase64String throw a FormatException. Nothing here
                // catches it, so Initialize aborts before any activator is queued.
                byte[] strC = Convert.FromBase64String(InitParams[PASSWORD_KEY]);
                userPassword = Encoding.UTF8.GetString(strC, 0, strC.Length);
            }

            // If there are no userName and password so we consider that no authentication is needed
            // WEB api will be reported to be latest version by default
            if (string.IsNullOrEmpty(userName))
                return;

            // ----- Automatic activations
            HttpUtil.WebApiVersion = "";
            // The login activator is added before any stream activator. Its Activated event calls
            // OnLoginCompleted, which registers for alarms only on success.
            LoginActivator loginActivator = new LoginActivator { UserName = userName, Password = userPassword };
            loginActivator.Activated += OnLoginCompleted;
            ActivatorsManager.Instance.AddActivator(loginActivator);

            uint nPresetNumber;
            int nCount = 0;
            bool bMoveToPreset;
            DateTime initTime;
            // nCount counts only the entries that produced an activator. Malformed entries are
            // skipped with continue and not counted.
            for (i = 0; i < MAX_DEVICES_NUMBER; i++)
            {
                string sKeyLiveDevice = string.Format("{0}{1}", LIVE_DEVICE_KEY, i);
                string sKeyPlaybackDevice = string.Format("{0}{1}", PLAYBACK_DEVICE_KEY, i);
                string sKeyPlaybackSourceDevice = string.Format("{0}{1}", PLAYBACK_SOURCE_DEVICE_KEY, i);
                if (InitParams.ContainsKey(sKeyLiveDevice))
                {
                    // SiteUri; DeviceUri; PresetNumber
                    string sValue = InitParams[sKeyLiveDevice];
                    // A value with fewer than two ';'-separated fields, such as a site alone, is
                    // skipped.
                    parts = sValue.Split(new char[] {';'});
                    if (parts == null || parts.Length < 2)
                        continue;

                    bMoveToPreset = false;
                    nPresetNumber = 0;

                    sDevice = parts[1];
                    sSite = parts[0];
                    // An optional third field requests a preset. "s;d;5" moves to preset 5, while
                    // "s;d;x" fails TryParse and leaves MoveToPreset false.
                    if (parts.Length > 2)
                    {
                        if (UInt32.TryParse(parts[2], out nPresetNumber))
                            bMoveToPreset = true;
                    }
                    // Rect -1 is the value the "At" methods also use for positions below 1, so the
                    // activator is given no specific cell.
                    ActivatorsManager.Instance.AddActivator(
                        new LiveStreamActivator {LiveRoot = _liveRoot, Site = sSite, Device = sDevice, Rect = -1, MoveToPreset = bMoveToPreset, PresetNumber = nPresetNumber});
                    nCount++;
                }
                else if (InitParams.ContainsKey(sKeyPlaybackDevice))
                {
                    // SiteUri; DeviceUri; InitTime
                    string sValue = InitParams[sKeyPlaybackDevice];
                    parts = sValue.Split(new char[] {';'});
                    // Playback entries need exactly three fields. "s;d" and "s;d;t;x" are both
                    // skipped.
                    if (parts == null || parts.Length != 3)
                        continue;

                    sDevice = parts[1];
                    sSite = parts[0];
                    string sTime = parts[2];

                    // A time that does not parse falls back to the current local time instead of
                    // skipping the entry.
                    if (!DateTime.TryParse(sTime, out initTime))
                        initTime = DateTime.Now;

                    ActivatorsManager.Instance.AddActivator(
                        new PlaybackStreamActivator {LiveRoot = _liveRoot, Site = sSite, Device = sDevice, Rect = -1, InitTime = initTime, PlaybackRoot = _playbackRoot});
                    nCount++;
                }
                else if (InitParams.ContainsKey(sKeyPlaybackSourceDevice))
                {
                    // SiteUri; DeviceUri; InitTime; SourceSiteUri
                    string sValue = InitParams[sKeyPlaybackSourceDevice];
                    parts = sValue.Split(new char[] {';'});
                    // Playback-source entries need exactly four fields, the fourth being the site
                    // used as the assistant.
                    if (parts == null || parts.Length != 4)
                        continue;

                    sDevice = parts[1];
                    sSite = parts[0];
                    string sTime = parts[2];
                    string sSourceSite = parts[3];

                    if (!DateTime.TryParse(sTime, out initTime))
                        initTime = DateTime.Now;

                    ActivatorsManager.Instance.AddActivator(
                        new PlaybackStreamActivator {LiveRoot = _liveRoot, Site = sSite, Device = sDevice, Rect = -1, InitTime = initTime, UseDifferentAssistant = true, AssistantSite = sSourceSite, PlaybackRoot = _playbackRoot});
                    nCount++;
                }
            }

            // The grid only grows, to the smallest supported size that fits. For example, 5 queued
            // streams with VideoSize 4 gives 6, and 10 gives 16. With 3 streams and VideoSize 9,
            // nothing changes.
            if (nCount > VideoSettings.VideoSize)
            {
                if (nCount > 9)
                    VideoSettings.VideoSize = 16;
                else if (nCount > 6)
                    VideoSettings.VideoSize = 9;
                else if (nCount > 4)
                    VideoSettings.VideoSize = 6;
                else if (nCount > 1)
                    VideoSettings.VideoSize = 4;
                else
                    VideoSettings.VideoSize = 1;
            }
        }
        /// <summary>
        /// Script entry point. It queues a live stream by site and device name or URI, with no
        /// specific cell.
        /// </summary>
        public void StartLiveDevice(string sSiteNameOrUri, string sDeviceNameOrUri)
        {
            ActivatorsManager.Instance.AddActivator(
                new LiveStreamActivator {LiveRoot = _liveRoot, Site = sSiteNameOrUri, Device = sDeviceNameOrUri, Rect = -1});
        }
        /// <summary>
        /// iRect is 1-based from script. 1 becomes cell 0 and 4 becomes cell 3, while 0 or a
        /// negative value becomes -1, as if no cell were given.
        /// </summary>
        public void StartLiveDeviceAt(Int32 iRect, string sSiteNameOrUri, string sDeviceNameOrUri)
        {
            ActivatorsManager.Instance.AddActivator(
                new LiveStreamActivator
                    {LiveRoot = _liveRoot, Site = sSiteNameOrUri, Device = sDeviceNameOrUri, Rect = (iRect < 1) ? -1 : iRect - 1});
        }
        /// <summary>
        /// Same as StartLiveDevice, but the activator also moves the camera to nPresetNumber.
        /// </summary>
        public void StartLiveDeviceWithPreset(string sSiteNameOrUri, string sDeviceNameOrUri, UInt32 nPresetNumber)
        {
            ActivatorsManager.Instance.AddActivator(
                new LiveStreamActivator
                    {LiveRoot = _liveRoot, Site = sSiteNameOrUri, Device = sDeviceNameOrUri, Rect = -1, MoveToPreset = true, PresetNumber = nPresetNumber});
        }
        public void StartLiveDeviceAtWithPreset(Int32 iRect, string sSiteNameOrUri, string sDeviceNameOrUri, UInt32 nPresetNumber)
        {
            ActivatorsManager.Instance.AddActivator(
                new LiveStreamActivator
                    {LiveRoot = _liveRoot, Site = sSiteNameOrUri, Device = sDeviceNameOrUri, Rect = (iRect < 1) ? -1 : iRect - 1, MoveToPreset = true, PresetNumber = nPresetNumber});
        }
        /// <summary>
        /// Uses only a device URI, with no site, and sets ShouldSkipLiveTree on the activator.
        /// </summary>
        public void StartLiveDeviceUri(string sDeviceUri)
        {
            ActivatorsManager.Instance.AddActivator(
                new LiveStreamActivator {ShouldSkipLiveTree = true, LiveRoot = _liveRoot, Device = sDeviceUri, Rect = -1});
        }
        /// <summary>
        /// URI-only variant with the same 1-based to 0-based cell mapping as StartLiveDeviceAt.
        /// </summary>
        public void StartLiveDeviceUriAt(Int32 iRect, string sDeviceUri)
        {
            ActivatorsManager.Instance.AddActivator(
                new LiveStreamActivator
                    {ShouldSkipLiveTree = true, LiveRoot = _liveRoot, Device = sDeviceUri, Rect = (iRect < 1) ? -1 : iRect - 1});
        }
        /// <summary>
        /// URI-only variant that also requests a preset move.
        /// </summary>
        public void StartLiveDeviceUriWithPreset(string sDeviceUri, UInt32 nPresetNumber)
        {
            ActivatorsManager.Instance.AddActivator(
                new LiveStreamActivator
                    {ShouldSkipLiveTree = true, LiveRoot = _liveRoot, Device = sDeviceUri, Rect = -1, MoveToPreset = true, PresetNumber = nPresetNumber});
        }
        /// <summary>
        /// Combines the URI-only start, the 1-based cell mapping and a preset move.
        /// </summary>
        public void StartLiveDeviceUriAtWithPreset(Int32 iRect, string sDeviceUri, UInt32 nPresetNumber)
        {
            ActivatorsManager.Instance.AddActivator(
                new LiveStreamActivator
                    {ShouldSkipLiveTree = true, LiveRoot = _liveRoot, Device = sDeviceUri, Rect = (iRect < 1) ? -1 : iRect - 1, MoveToPreset = true, PresetNumber = nPresetNumber});
        }
        /// <summary>
        /// Builds a stub LiveSimpleCamera and lets the matrix find the matching item. "$Ptz$" in
        /// the URI is rewritten to "$Camera$" before matching. A null URI throws on Replace.
        /// </summary>
        public void StopLiveDeviceUri(string sDeviceUri)
        {
            // Looked up by element name from the root visual on every call. If it is absent, the
            // call does nothing.
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            LiveCamera lcStub = new LiveSimpleCamera {Uri = sDeviceUri.Replace("$Ptz$", "$Camera$")};
            object oMatchingItem = _videoMatrix.FindMatchingItem(lcStub);
            if (oMatchingItem == null)
                return;

            _videoMatrix.RemoveItem(oMatchingItem);
        }
        /// <summary>
        /// Matches by site and device name instead of URI. Nothing happens if no item matches.
        /// </summary>
        public void StopLiveDevice(string sSiteName, string sDeviceName)
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            LiveCamera lcStub = new LiveSimpleCamera {SiteName = sSiteName, Name = sDeviceName};
            object oMatchingItem = _videoMatrix.FindMatchingItem(lcStub);
            if (oMatchingItem == null)
                return;

            _videoMatrix.RemoveItem(oMatchingItem);
        }
        /// <summary>
        /// Queues a playback stream starting at initTime, attached to both the live and the
        /// playback roots.
        /// </summary>
        public void StartPlaybackCamera(string sSiteNameOrUri, string sDeviceNameOrUri, DateTime initTime)
        {
            ActivatorsManager.Instance.AddActivator(
                new PlaybackStreamActivator
                    {LiveRoot = _liveRoot, Site = sSiteNameOrUri, Device = sDeviceNameOrUri, Rect = -1, InitTime = initTime, PlaybackRoot = _playbackRoot});
        }
        /// <summary>
        /// Same as StartPlaybackCamera with the 1-based cell mapping; values below 1 become -1.
        /// </summary>
        public void StartPlaybackCameraAt(Int32 iRect, string sSiteNameOrUri, string sDeviceNameOrUri, DateTime initTime)
        {
            ActivatorsManager.Instance.AddActivator(
                new PlaybackStreamActivator
                    {
                        LiveRoot = _liveRoot,
                        Site = sSiteNameOrUri,
                        Device = sDeviceNameOrUri,
                        Rect = (iRect < 1) ? -1 : iRect - 1,
                        InitTime = initTime,
                        PlaybackRoot = _playbackRoot
                    });
        }
        /// <summary>
        /// Sets UseDifferentAssistant, so the activator is given sAssistantNameOrUri as the
        /// assistant site alongside the camera's own site.
        /// </summary>
        public void StartPlaybackSourceCamera(string sSiteNameOrUri, string sDeviceNameOrUri, DateTime initTime, string sAssistantNameOrUri)
        {
            ActivatorsManager.Instance.AddActivator(
                new PlaybackStreamActivator
                    {
                        LiveRoot = _liveRoot,
                        Site = sSiteNameOrUri,
                        Device = sDeviceNameOrUri,
                        Rect = -1,
                        InitTime = initTime,
                        UseDifferentAssistant = true,
                        AssistantSite = sAssistantNameOrUri,
                        PlaybackRoot = _playbackRoot
                    });
        }
        /// <summary>
        /// Assistant-site playback with the 1-based cell mapping.
        /// </summary>
        public void StartPlaybackSourceCameraAt(Int32 iRect, string sSiteNameOrUri, string sDeviceNameOrUri, DateTime initTime, string sAssistantNameOrUri)
        {
            ActivatorsManager.Instance.AddActivator(
                new PlaybackStreamActivator
                    {
                        LiveRoot = _liveRoot,
                        Site = sSiteNameOrUri,
                        Device = sDeviceNameOrUri,
                        Rect = (iRect < 1) ? -1 : iRect - 1,
                        InitTime = initTime,
                        UseDifferentAssistant = true,
                        AssistantSite = sAssistantNameOrUri,
                        PlaybackRoot = _playbackRoot
                    });
        }
        /// <summary>
        /// Matches a PlaybackCamera stub by URI, without the "$Ptz$" rewrite used for live devices.
        /// </summary>
        public void StopPlaybackCamera(string sCameraUri)
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            PlaybackCamera pcStub = new PlaybackCamera {Uri = sCameraUri};
            object oMatchingItem = _videoMatrix.FindMatchingItem(pcStub);
            if (oMatchingItem == null)
                return;

            _videoMatrix.RemoveItem(oMatchingItem);
        }
        /// <summary>
        /// Matches a PlaybackCamera stub by site and camera name.
        /// </summary>
        public void StopPlaybackCamera(string sSiteName, string sCameraName)
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            PlaybackCamera pcStub = new PlaybackCamera {SiteName = sSiteName, Name = sCameraName};
            object oMatchingItem = _videoMatrix.FindMatchingItem(pcStub);
            if (oMatchingItem == null)
                return;

            _videoMatrix.RemoveItem(oMatchingItem);
        }
        /// <summary>
        /// Removes whatever cell is selected, live or playback. No selection means no action.
        /// </summary>
        public void StopSelectedStream()
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            if (_videoMatrix.SelectedItem == null)
                return;

            _videoMatrix.RemoveItem(_videoMatrix.SelectedItem);
        }
        /// <summary>
        /// Clears every item from the matrix.
        /// </summary>
        public void StopAllStreams()
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            _videoMatrix.RemoveAllItems();
        }
        /// <summary>
        /// Applies only when the selected item is a PlaybackDevice. A selected live stream is
        /// ignored.
        /// </summary>
        public void ChangePlaybackSpeed(string sSpeed)
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            PlaybackDevice pd = _videoMatrix.SelectedItem as PlaybackDevice;
            if (pd == null)
                return;

            ChangePlaybackSpeedForDevice(pd, sSpeed);
        }
        /// <summary>
        /// Finds the playback device by URI; the speed string is validated later in
        /// ChangePlaybackSpeedForDevice.
        /// </summary>
        public void ChangePlaybackSpeed(string sDeviceUri, string sSpeed)
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            PlaybackCamera pcStub = new PlaybackCamera {Uri = sDeviceUri};
            PlaybackDevice pd = _videoMatrix.FindMatchingItem(pcStub) as PlaybackDevice;
            if (pd == null)
                return;

            ChangePlaybackSpeedForDevice(pd, sSpeed);
        }
        /// <summary>
        /// Finds the playback device by site and camera name.
        /// </summary>
        public void ChangePlaybackSpeed(string sSiteName, string sCameraName, string sSpeed)
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            PlaybackCamera pcStub = new PlaybackCamera {SiteName = sSiteName, Name = sCameraName};
            PlaybackDevice pd = _videoMatrix.FindMatchingItem(pcStub) as PlaybackDevice;
            if (pd == null)
                return;

            ChangePlaybackSpeedForDevice(pd, sSpeed);
        }
        /// <summary>
        /// Pauses the selected item, but only if it is a PlaybackDevice.
        /// </summary>
        public void PausePlayback()
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            PlaybackDevice pd = _videoMatrix.SelectedItem as PlaybackDevice;
            if (pd == null)
                return;

            PausePlaybackDevice(pd);
        }
        /// <summary>
        /// Pauses the playback device matched by URI.
        /// </summary>
        public void PausePlayback(string sDeviceUri)
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            PlaybackCamera pcStub = new PlaybackCamera {Uri = sDeviceUri};
            PlaybackDevice pd = _videoMatrix.FindMatchingItem(pcStub) as PlaybackDevice;
            if (pd == null)
                return;

            PausePlaybackDevice(pd);
        }
        /// <summary>
        /// Pauses the playback device matched by site and camera name.
        /// </summary>
        public void PausePlayback(string sSiteName, string sCameraName)
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            PlaybackCamera pcStub = new PlaybackCamera {SiteName = sSiteName, Name = sCameraName};
            PlaybackDevice pd = _videoMatrix.FindMatchingItem(pcStub) as PlaybackDevice;
            if (pd == null)
                return;

            PausePlaybackDevice(pd);
        }
        /// <summary>
        /// Accepts only grid sizes 1, 4, 6, 9 and 16. Any other value, such as 5, leaves VideoSize
        /// unchanged.
        /// </summary>
        public void ChangeMode(Int32 nNewMode)
        {
            bool bValidMode = false;
            switch (nNewMode)
            {
                case 1:
                    bValidMode = true;
                    break;
                case 4:
                    bValidMode = true;
                    break;
                case 6:
                    bValidMode = true;
                    break;
                case 9:
                    bValidMode = true;
                    break;
                case 16:
                    bValidMode = true;
                    break;
            }

            if (bValidMode)
                VideoSettings.VideoSize = nNewMode;
        }
        /// <summary>
        /// Converts script's 1-based cell number to 0-based with no range check, so 1 becomes 0 and
        /// 0 becomes -1.
        /// </summary>
        public void SetCurrentRectangle(Int32 nRect)
        {
            ActivatorsManager.Instance.AddActivator(
                new SetCurrentRectangleActivator {RequestedCurrentRectangle = (nRect - 1)});
        }
        /// <summary>
        /// Reads from the application's current master view model, which may differ from this
        /// instance. Returns "" when there is none.
        /// </summary>
        public string GetValnebexId()
        {
            MasterViewModel mvm = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            if (mvm == null)
                return "";

            return mvm.SessionValnebexId;
        }
        /// <summary>
        /// Acts on the selected item only if it is a LivePtzCamera. Other selections are ignored.
        /// </summary>
        public void PerformPtzCommand(string sCommandName, UInt32 nParam1, UInt32 nParam2)
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            LivePtzCamera ptzCamera = _videoMatrix.SelectedItem as LivePtzCamera;
            if (ptzCamera == null)
                return;

            PerformPtzCommand(ptzCamera, sCommandName, nParam1, nParam2);
        }
        /// <summary>
        /// Matches a LivePtzCamera stub by URI, unlike StopLiveDeviceUri, which matches via a
        /// LiveSimpleCamera.
        /// </summary>
        public void PerformPtzCommand(string sDeviceUri, string sCommandName, UInt32 nParam1, UInt32 nParam2)
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            LivePtzCamera ptzCameraStub = new LivePtzCamera {Uri = sDeviceUri};
            LivePtzCamera ptzCamera = _videoMatrix.FindMatchingItem(ptzCameraStub) as LivePtzCamera;
            if (ptzCamera == null)
                return;

            PerformPtzCommand(ptzCamera, sCommandName, nParam1, nParam2);
        }
        /// <summary>
        /// Matches a LivePtzCamera stub by site and device name.
        /// </summary>
        public void PerformPtzCommand(string sSiteName, string sDeviceName, string sCommandName, UInt32 nParam1, UInt32 nParam2)
        {
            VideoMatrix _videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (_videoMatrix == null)
                return;

            LivePtzCamera ptzCameraStub = new LivePtzCamera {SiteName = sSiteName, Name = sDeviceName};
            LivePtzCamera ptzCamera = _videoMatrix.FindMatchingItem(ptzCameraStub) as LivePtzCamera;
            if (ptzCamera == null)
                return;

            PerformPtzCommand(ptzCamera, sCommandName, nParam1, nParam2);
        }
        
        /// <summary>
        /// Returns the oldest buffered alarm as nine strings, or null when the queue is empty. The
        /// lock covers only the dequeue; formatting happens outside it.
        /// </summary>
        public string[] GetAlarm()
        {
            Alarm alarm;

            lock (_alarmsQueue)
            {
                if (_alarmsQueue.Count == 0)
                    return null;

                alarm = _alarmsQueue.Dequeue();
            }

            FriendlyNameConverter fnc = new FriendlyNameConverter();
            string[] result = new string[9];
            // If the VA bit is set, every other bit is cleared before conversion. This overwrites
            // AlarmType on the dequeued object itself.
            if ((alarm.AlarmType & AlarmType.AlarmVaBit) != 0x00)
                alarm.AlarmType = AlarmType.AlarmVaBit;
            // Field order is: type name, value, site name, device name, site URI, device URI,
            // local time, remote time, time zone id.
            result[0] = fnc.Convert(alarm.AlarmType, typeof(string), null, null) as string;
            result[1] = alarm.AlarmValue.ToString();
            result[2] = alarm.SiteName;
            result[3] = alarm.DeviceName;
            result[4] = alarm.SiteUri;
            result[5] = alarm.DeviceUri;
            // Both times use a fixed format with milliseconds and no offset. The zone is reported
            // separately in field 8.
            result[6] = alarm.LocalTime.ToString("yyyy-MM-ddTHH:mm:ss.fff");
            result[7] = alarm.RemoteTime.ToString("yyyy-MM-ddTHH:mm:ss.fff");
            result[8] = alarm.TimeZoneId.ToString();

            return result;
        }
        /// <summary>
        /// Exact, case-sensitive match against six codes. Anything else, including "f-x1", returns
        /// false, and the out value is left as Forward1.
        /// </summary>
        private bool StringToPlaybackSpeed(string sPlaybackSpeed, out PlaybackSpeedEnum playbackSpeed)
        {
            playbackSpeed = PlaybackSpeedEnum.Forward1;
            switch (sPlaybackSpeed)
            {
                case "F-X1":
                    playbackSpeed = PlaybackSpeedEnum.Forward1;
                    return true;
                case "F-X5":
                    playbackSpeed = PlaybackSpeedEnum.Forward5;
                    return true;
                case "F-X50":
                    playbackSpeed = PlaybackSpeedEnum.Forward50;
                    return true;
                case "B-X5":
                    playbackSpeed = PlaybackSpeedEnum.Backward5;
                    return true;
                case "B-X10":
                    playbackSpeed = PlaybackSpeedEnum.Backward10;
                    return true;
                case "B-X50":
                    playbackSpeed = PlaybackSpeedEnum.Backward50;
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Reads the mode, overlay flags and force flags from init params. It keeps the current
        /// value when a key is absent, and skips the mode when the value is not a supported size.
        /// </summary>
        private void SetParams()
        {
            #region int

            int iMode = 0;
            if (InitParams.ContainsKey(MODE_KEY))
            {
                // A value that does not parse leaves iMode at 0, which matches no case, so
                // VideoSize is left alone.
                Int32.TryParse(InitParams[MODE_KEY], out iMode);
            }

            switch (iMode)
            {
                case 1:
                case 4:
                case 6:
                case 9:
                case 16:
                    VideoSettings.VideoSize = iMode;
                    break;
            }
            #endregion
            #region bool

            bool bPtzControl = VideoSettings.OverlayPtzControls;
            if (InitParams.ContainsKey(ON_SCREEN_PTZ_KEY))
            {
                // Boolean.TryParse sets the output to false on failure, so a present but
                // unparsable value such as "yes" turns the overlay off rather than keeping the
                // default.
                Boolean.TryParse(InitParams[ON_SCREEN_PTZ_KEY], out bPtzControl);
            }
            VideoSettings.OverlayPtzControls = bPtzControl;

            bool bPlaybackControl = VideoSettings.AllowPlaybackOnScreenControl;
            if (InitParams.ContainsKey(ON_SCREEN_PLAYBACK_KEY))
            {
                // Same rule: a present but unparsable value disables on-screen playback control.
                Boolean.TryParse(InitParams[ON_SCREEN_PLAYBACK_KEY], out bPlaybackControl);
            }
            VideoSettings.AllowPlaybackOnScreenControl = bPlaybackControl;

            #endregion
            #region ulong

            ulong lFlags = VideoSettings.ForceFlags;
            if (InitParams.ContainsKey(FORCE_FLAGS))
            {
                // A failed parse yields 0, which falls through the check below and leaves
                // ForceFlags as it was.
                ulong.TryParse(InitParams[FORCE_FLAGS], out lFlags);
            }

            // Any nonzero value, whatever its bits, is stored as 2.
            if (lFlags != 0)
                VideoSettings.ForceFlags = 2;
            #endregion
        }

        /// <summary>
        /// An unknown speed string returns before any state changes. Otherwise the device is
        /// unpaused with the new speed and its display is reset before the speed request is sent.
        /// </summary>
        private void ChangePlaybackSpeedForDevice(PlaybackDevice playbackDevice, string sNewSpeed)
        {
            PlaybackSpeedEnum playbackSpeed;
            if (!StringToPlaybackSpeed(sNewSpeed, out playbackSpeed))
                return;

            playbackDevice.PlaybackSpeed = playbackSpeed;
            playbackDevice.IsPaused = false;

            // ----- Reset display
            StreamsManager.Instance.ResetVideoDisplay(playbackDevice);
            // The play step and speed percent sent to StreamsManager are both derived from the
            // same enum value.
            StreamsManager.Instance.RequestChangePlaybackSpeed(playbackDevice, PlaybackSpeedUtil.PlaybackSpeedEnumToPlayStep(playbackSpeed), PlaybackSpeedUtil.PlaybackSpeedEnumToSpeedPercent(playbackSpeed));
        }
        /// <summary>
        /// Marks the device paused and resets its display before asking StreamsManager to pause the
        /// stream.
        /// </summary>
        private void PausePlaybackDevice(PlaybackDevice device)
        {
            device.IsPaused = true;

            // ----- Reset display
            StreamsManager.Instance.ResetVideoDisplay(device);
            StreamsManager.Instance.RequestPausePlayback(device);
        }
        /// <summary>
        /// Enum.Parse with ignoreCase accepts any casing of a PtzCommandEnum member name. Unknown
        /// or null names throw, and the catch turns that into a silent no-op.
        /// </summary>
        private void PerformPtzCommand(LivePtzCamera livePtzCamera, string sCommandName, UInt32 nParam1, UInt32 nParam2)
        {
            // ----- Convert to command
            PtzCommandEnum ptzCommandEnum;
            try
            {
                ptzCommandEnum = (PtzCommandEnum) Enum.Parse(typeof (PtzCommandEnum), sCommandName, true);
            }
            catch
            {
                return;
            }

            // The request is addressed by the camera's ContextId, not by its URI or name.
            PtzCameraManagementService.Instance.RequestPerformPtzAction(livePtzCamera.ContextId, ptzCommandEnum, nParam1, nParam2);
        }
        /// <summary>
        /// Registration with EventsManager only happens after a successful login. After a failed
        /// one, no alarms ever reach the queue and GetAlarm keeps returning null.
        /// </summary>
        private void OnLoginCompleted(bool bResult)
        {
            if (bResult)
            {
                // ----- Handle Alarms
                EventsManager.Instance.Register(this);
            }
        }

        #region IEventHandler implemetation

        /// <summary>
        /// Keeps at most MAX_ALARMS entries. When full, the oldest is discarded so the newest is
        /// always kept.
        /// </summary>
        public void HandleNewAlarm(Alarm alarm)
        {
            lock (_alarmsQueue)
            {
                if (_alarmsQueue.Count == MAX_ALARMS)
                    _alarmsQueue.Dequeue();

                _alarmsQueue.Enqueue(alarm);
            }
        }
        #endregion
    }
}
