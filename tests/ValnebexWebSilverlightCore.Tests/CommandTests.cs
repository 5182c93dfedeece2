using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows;
using Valnebex.Web.Silverlight.Core.Actions;
using Valnebex.Web.Silverlight.Core.Controls;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.PTZ;
using Valnebex.Web.Silverlight.Core.DomainModel.Video;
using Valnebex.Web.Silverlight.Core.Services.PlaybackVideo;
using Valnebex.Web.Silverlight.Core.Services.Settings;
using ValnebexWebServer;
using Xunit;

namespace ValnebexWebSilverlightCore.Tests
{
	public class CommandTests : IClassFixture<LoggedIn>
	{
		private readonly LoggedIn m_Session;

		public CommandTests(LoggedIn session)
		{
			m_Session = session;
			// xUnit builds a new instance for every test, so each test starts with the shared main
			// view model as the current master view model.
			ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel = session.Main;
		}

		/// <summary>
		/// Expands Kollector_1 through the same action a click runs, only while it has no devices,
		/// then waits for its three devices. Later calls reuse them; tests take Devices[0] as a
		/// camera and Devices[1] as a PTZ camera.
		/// </summary>
		private LiveSite Kollector()
		{
			LiveSite site = m_Session.Main.LiveRoot[0].LiveTreeSites.First(s => s.Name == "Kollector_1");
			if (site.Devices.Count == 0)
			{
				TreeTests.Click(site, new ExpandCollapseLiveSiteAction());
				Plugin.Pump(() => site.Devices.Count == 3);
			}
			return site;
		}

		[Fact]
		public void CameraMasking_IsRequested_AndTheMaskerDrawsTheMaskedBlocks()
		{
			LiveDevice camera = Kollector().Devices[0];
			CameraMasking masking = null;
			// The completed event is static, so the handler keeps only the reply for this camera.
			EventHandler<RequestCameraMaskingAsyncEventArgs> done = (s, e) => { if (e.Device == camera) masking = e.Masking; };
			SettingsService.RequestMaskingCompleted += done;
			SettingsService.RequestCameraMaskingSettings(camera.Uri, camera);
			Plugin.Pump(() => masking != null);
			SettingsService.RequestMaskingCompleted -= done;

			var masker = new VideoMasker { DataContext = masking };
			masker.SetBinding(VideoMasker.BlocksPerRowProperty, new Binding("BlocksPerRow"));
			masker.SetBinding(VideoMasker.BlocksPerColumnProperty, new Binding("BlocksPerColumn"));
			masker.SetBinding(VideoMasker.BlockMapBytesProperty, new Binding("BlockMapBytes"));
			// The 22 columns and 18 rows come through the bindings from the masking's BlocksPerRow
			// and BlocksPerColumn.
			Assert.Equal(22, masker.ColumnDefinitions.Count);
			Assert.Equal(18, masker.RowDefinitions.Count);
			// Areas "0,0,4,2 20,17,2,1": eight blocks top left, two bottom right.
			Assert.Equal(10, masker.Children.Count);
			// The area at column 20, row 17, two wide and one high, covers columns 20 and 21, so
			// its second block sits in the last column and row.
			Assert.Contains(masker.Children, r => Grid.GetColumn((FrameworkElement)r) == 21 && Grid.GetRow((FrameworkElement)r) == 17);
		}

		[Fact]
		public void Ptz_ACommandAndStopAll_ReachTheCamera()
		{
			var camera = (LivePtzCamera)Kollector().Devices[1];
			// The action is hooked to a new button's Click and raised, as a view's trigger would;
			// the server records each command as context, command and first parameter.
			Plugin.Trigger(new Button(), "Click", new PerformPtzAction { PtzCamera = camera, PtzCommand = PtzCommandEnum.PanLeft, Param1 = 5 }).RaiseClick();
			Plugin.Pump(() => m_Session.Plugin.Server.PtzCommands.Any(c => c[0] == camera.ContextId && c[1] == (ulong)PtzCommandEnum.PanLeft && c[2] == 5));
			Plugin.Trigger(new Button(), "Click", new PerformPtzAction { PtzCamera = camera, PtzCommand = PtzCommandEnum.StopAll }).RaiseClick();
			Plugin.Pump(() => m_Session.Plugin.Server.PtzCommands.Any(c => c[0] == camera.ContextId && c[1] == (ulong)PtzCommandEnum.StopAll));
		}

		[Fact]
		public void PlaybackSpeedAndPause_GoToThePlaybackStream_AndAnUnknownStreamFails()
		{
			// The stream starts paused, so the speed request below must also resume it.
			var stream = new WebServer.RunningStream { Context = 5001, IsPlayback = true, Paused = true };
			m_Session.Plugin.Server.Streams[5001] = stream;
			bool? played = null, paused = null, unknown = null;
			PlaybackVideoService.PlayCompletedEventHandler onPlay = (ok, context, step, speed) => { if (context == 5001) played = ok; else unknown = ok; };
			PlaybackVideoService.PauseCompletedEventHandler onPause = (ok, context) => paused = ok;
			PlaybackVideoService.PlayCompleted += onPlay;
			PlaybackVideoService.PauseCompleted += onPause;
			try
			{
				// The requested speed of -21 reaches the stream as a rate of -5.
				PlaybackVideoService.RequestChangePlaybackSpeed(5001, -21, 100, 0);
				Plugin.Pump(() => played != null);
				Assert.True(played.Value);
				Assert.Equal(-5, stream.Rate);
				Assert.False(stream.Paused);

				PlaybackVideoService.RequestPausePlayback(5001);
				Plugin.Pump(() => paused != null);
				Assert.True(paused.Value && stream.Paused);

				// No stream 5002 is in the server's table; the failure comes through PlayCompleted
				// and lands in the handler's else branch.
				PlaybackVideoService.RequestChangePlaybackSpeed(5002, 1, 100, 0);
				Plugin.Pump(() => unknown != null);
				Assert.False(unknown.Value);
			}
			finally
			{
				PlaybackVideoService.PlayCompleted -= onPlay;
				PlaybackVideoService.PauseCompleted -= onPause;
			}
		}

		[Fact]
		public void AlarmsList_IsFilled_AndTheToggleHighlighted()
		{
			// The shared session may already hold alarms, so the count starts from what is there.
			int before = m_Session.Main.Alarms.Count;
			new PollAlarmServiceAction();	// the action of a view that was discarded
			var toggle = new ToggleButton { IsChecked = false };
			Plugin.Trigger(toggle, "Loaded", new PollAlarmServiceAction()).RaiseLoaded();
			Plugin.Pump(() => m_Session.Main.Alarms.Count >= before + 5);
			// Pumping a little longer and then checking for exactly five more shows that no second
			// copy of the alarms arrives.
			Plugin.PumpFor(50);
			Assert.Equal(before + 5, m_Session.Main.Alarms.Count);
			Assert.Equal("Kollector_1", m_Session.Main.Alarms[0].SiteName);
			Assert.Equal("Highlighted", VisualStateManager.GetCurrentState(toggle));
		}

		[Fact]
		public void VideoSettingsAndStreamStatistics_AreKeptInCookies()
		{
			VideoSettings settings = VideoSettings.Intance;
			settings.MaintainAspectRatio = false;
			settings.DisplayStreamStatistics = true;
			var check = new CheckBox();
			Plugin.Trigger(check, "Click", new SaveVideoSettingsAction());
			Plugin.Trigger(check, "Click", new SaveDisplayStreamStatisticsAction());
			// One click runs both save actions, writing false and true to the cookies.
			check.RaiseClick();

			// The values are flipped so the load can only restore them by reading the cookies
			// back.
			settings.MaintainAspectRatio = true;
			settings.DisplayStreamStatistics = false;
			var view = new Grid();
			Plugin.Trigger(view, "Loaded", new LoadVideoSettingsAction());
			Plugin.Trigger(view, "Loaded", new LoadDisplayStreamStatisticsAction());
			view.RaiseLoaded();
			Plugin.PumpFor(50);
			Assert.False(settings.MaintainAspectRatio);
			Assert.True(settings.DisplayStreamStatistics);

			// Defaults are restored and the cookies deleted so later tests start without them.
			settings.MaintainAspectRatio = true;
			settings.DisplayStreamStatistics = false;
			CookiesManager.DeleteCookie(VideoSettings.MaintainAspectRatioCookieName);
			CookiesManager.DeleteCookie(VideoSettings.DisplayStreamStatisticsCookieName);
		}

		[Fact]
		public void RightToLeftText_KeepsALeadingAndARepeatedDelimiter()
		{
			var converter = new Valnebex.Web.Silverlight.Core.Presentation.RightToLeftStringConverter();
			// A leading delimiter and a doubled one both come back unchanged.
			Assert.Equal("-5", converter.Convert("-5", typeof(string), null, null));
			Assert.Equal("a--b", converter.Convert("a--b", typeof(string), null, null));
		}
	}
}
