using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Globalization;
using System.Xml.Linq;
using System.Windows.Forms;
using QuataTec.Services;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;
using Xunit;

namespace QuataTec.Tests
{
	/// <summary>The jobs of the test tool, each run through its own classes against the stand-in.</summary>
	[Collection("server")]
	public class JobTests
	{
		/// <summary>
		/// One fixture serves the whole collection, so sessions and other server state left by one
		/// test remain for the next.
		/// </summary>
		private readonly ServerFixture m_Fixture;
		private ValnebexWebServer.WebServer Server => m_Fixture.Server;

		public JobTests(ServerFixture fixture)
		{
			m_Fixture = fixture;
		}

		/// <summary>
		/// Only direct children of the form are searched; First throws InvalidOperationException
		/// when the form has no row for T.
		/// </summary>
		private static WebRequestGuiControl<T> Row<T>(Form gui) where T : BaseRequest, new()
		{
			return gui.Controls.OfType<WebRequestGuiControl<T>>().First();
		}

		/// <summary>
		/// Single throws unless the row holds exactly one check box. Setting Checked to true on a
		/// box that is already checked raises no CheckedChanged, so pressing a running row again
		/// does nothing.
		/// </summary>
		private static void Press(Control row)
		{
			row.Controls.OfType<CheckBox>().Single().Checked = true;
		}

		/// <summary>
		/// Matched by the control's Name, not by its label.
		/// </summary>
		private static TextBox Box(Control row, string name)
		{
			return row.Controls.OfType<TextBox>().Single(box => box.Name == name);
		}

		[Fact]
		public void Panel_RefusesUnknownHostAndTogglesSslOnlyWhileLoggedOut()
		{
			using (var gui = new Gui())
			{
				gui.Show();
				// The panel's count of request rows is fixed here, so adding or removing a row in
				// the form changes this number.
				Assert.Equal(35, gui.Controls.OfType<AbstractWebRequestGuiControl>().Count());
				// Single requires exactly one TextBox and one CheckBox directly on the form; the
				// rows' own boxes are children of the rows and are not counted.
				TextBox host = gui.Controls.OfType<TextBox>().Single();
				CheckBox ssl = gui.Controls.OfType<CheckBox>().Single();
				Assert.Equal("127.0.0.1", host.Text);

				// An unknown host is refused with a message box (closed here) and the old text is back.
				bool refused = false;
				// The refusal box is modal and blocks PressKey until it closes. Tick events of a
				// WinForms timer are still dispatched by the modal box's message loop, so the
				// timer closes every form other than the panel after 300 ms and records that one
				// appeared.
				var closer = new System.Windows.Forms.Timer { Interval = 300 };
				closer.Tick += (s, e) =>
				{
					foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != gui).ToArray())
					{
						refused = true;
						box.Close();
					}
				};
				closer.Start();
				host.Text = "no-such-host.invalid";
				ServerFixture.PressKey(host, Keys.Return);
				// Stopped once PressKey has returned, so it can close nothing later in the test.
				closer.Stop();
				Assert.True(refused);
				Assert.Equal("127.0.0.1", host.Text);

				// A second Return with the restored host is accepted; the window title then ends
				// with the host's resolved DNS name followed by ")".
				ServerFixture.PressKey(host, Keys.Return);
				Assert.EndsWith(Dns.GetHostEntry("127.0.0.1").HostName + ")", gui.Text);

				var login = Row<LoginRequest>(gui);
				Box(login, "password").Text = "admin";
				Press(login);
				// A successful login sets SessionID on the row's context, and the SSL box stays
				// disabled while that session is open.
				Assert.NotNull(login.Request.GlobalSessionContext.SessionID);
				Assert.False(ssl.Enabled);

				Press(gui.Controls.OfType<LogoutRequestGuiControl>().Single());
				// After logout SessionID is null again and the SSL box is enabled; checking it
				// changes its text and sets SecureConnection on the same context.
				Assert.Null(login.Request.GlobalSessionContext.SessionID);
				Assert.True(ssl.Enabled);
				ssl.Checked = true;
				Assert.Equal("Using SSL", ssl.Text);
				Assert.True(login.Request.GlobalSessionContext.SecureConnection);
				ssl.Checked = false;
			}
		}

		[Fact]
		public void Login_RefusesWrongPassword_LogoutStopsEveryPoll()
		{
			using (var gui = new Gui())
			{
				gui.Show();
				var login = Row<LoginRequest>(gui);
				// Taken once: the login row keeps this same object, so its SessionID shows the
				// result of each attempt.
				SessionContext context = login.Request.GlobalSessionContext;
				Box(login, "password").Text = "wrong";
				Press(login);
				Assert.Null(context.SessionID);

				Box(login, "password").Text = "admin";
				Press(login);
				// SessionID carries "session=<id>"; the regex keeps the word characters after it,
				// e.g. "session=abc123" gives "abc123", the key of the server's session table.
				string id = Regex.Match(context.SessionID, "session=(\\w+)").Groups[1].Value;
				Assert.True(Server.Sessions.ContainsKey(id));

				var ack = Row<AckServer>(gui);
				var alarms = Row<PollEventsServer>(gui);
				Press(ack);
				Press(alarms);
				// Pressing only starts the polls; WaitFor pumps messages until both report
				// running.
				Assert.True(ServerFixture.WaitFor(() => ack.Request.IsRunning && alarms.Request.IsRunning));

				Press(gui.Controls.OfType<LogoutRequestGuiControl>().Single());
				Assert.False(Server.Sessions.ContainsKey(id));
				// Logout must also end both polls and uncheck their rows, not just remove the
				// server session.
				Assert.True(ServerFixture.WaitFor(() => !ack.Request.IsRunning && !alarms.Request.IsRunning, 3000));
				Assert.False(ack.Controls.OfType<CheckBox>().Single().Checked);
			}
		}

		[Fact]
		public void AckAndAlarmPolls_RunUntilStopped()
		{
			SessionContext context = m_Fixture.Context();
			var ack = new AckServer { GlobalSessionContext = context };
			// Drops the login's output so that only ack replies are counted.
			m_Fixture.TakeConsole();
			// Run with 100 and uint.MaxValue, the poll repeats until stopped; about one second of
			// running must give 3 to 12 replies.
			ack.StartProcess(null, 100, uint.MaxValue);
			Thread.Sleep(1000);
			ack.StopProcess();
			Assert.True(ServerFixture.WaitFor(() => !ack.IsRunning));
			Assert.InRange(Regex.Matches(m_Fixture.TakeConsole(), "Got response for <[^>]*/ack>").Count, 3, 12);
			// Any ack reply in the 300 ms after IsRunning went false would mean the thread kept
			// polling.
			Thread.Sleep(300);
			Assert.DoesNotContain("/ack>", m_Fixture.TakeConsole());
			// A stop right after the start, before the poll thread runs, ends it too.
			ack.StartProcess(null, 100, uint.MaxValue);
			ack.StopProcess();
			// Output from the first 500 ms is dropped, since one request may already be in flight;
			// only a reply in the 300 ms after that counts as polling that went on.
			Thread.Sleep(500);
			m_Fixture.TakeConsole();
			Thread.Sleep(300);
			Assert.DoesNotContain("/ack>", m_Fixture.TakeConsole());

			// The long poll: answered with the data file's alarm when it falls due, or empty when the
			// server's wait is over; held again, aborted by a stop.
			var alarms = new PollEventsServer { GlobalSessionContext = context };
			Server.AlarmPollTimeout = TimeSpan.FromMilliseconds(300);
			try
			{
				alarms.StartProcess(null, 0, uint.MaxValue);
				Thread.Sleep(1500);
				// With a 30 s hold the next poll stays open, so the 1000 ms WaitFor below shows
				// that StopProcess aborts a held request instead of waiting for its answer.
				Server.AlarmPollTimeout = TimeSpan.FromSeconds(30);
				Thread.Sleep(500);
				string replies = m_Fixture.TakeConsole();
				Assert.InRange(Regex.Matches(replies, "Got response for <[^>]*/poll-valnebex-alarms>").Count, 2, 10);
				// One of the replies must carry the data file's Entrance alarm.
				Assert.Contains("DeviceName=\"Entrance\"", replies);
				alarms.StopProcess();
				Assert.True(ServerFixture.WaitFor(() => !alarms.IsRunning, 1000));
			}
			finally
			{
				Server.AlarmPollTimeout = TimeSpan.FromSeconds(20);
			}
		}

		[Fact]
		public void Lists_PrintTheServersReplies()
		{
			SessionContext context = m_Fixture.Context();
			m_Fixture.TakeConsole();
			// Each of the five requests prints the server's reply; the assertions look for one
			// element from each list.
			Assert.NotNull(new ListOfSitesRequest { GlobalSessionContext = context }.SendRequest(null, null));
			new ListOfDevicesRequest { GlobalSessionContext = context }.SendRequest(new[] { "Kollector_1" }, null);
			new GetListOfGroupsRequest { GlobalSessionContext = context }.SendRequest(null, null);
			new GetGroupDevicesRequest { GlobalSessionContext = context }.SendRequest(new[] { "Group_1" }, null);
			new GetListOfPlaybackSitesRequest { GlobalSessionContext = context }.SendRequest(null, null);
			string output = m_Fixture.TakeConsole();
			Assert.Contains("<Transmitter Name=\"Transmitter_1\"", output);
			Assert.Contains("<Microphone Name=\"Lobby\"", output);
			Assert.Contains("<Group Name=\"Indoor\"", output);
			Assert.Contains("<SimpleCamera Name=\"Gate\"", output);
			Assert.Contains("<PlaybackSite Name=\"Kollector_1\"", output);

			// Too few parameters: nothing is sent.
			Assert.Null(new ListOfDevicesRequest { GlobalSessionContext = context }.SendRequest(null, null));
			// A null result, "Bad parameters" and no "Sending" line show the parameters are
			// checked before anything goes out.
			output = m_Fixture.TakeConsole();
			Assert.Contains("Bad parameters", output);
			Assert.DoesNotContain("Sending", output);
		}

		[Fact]
		public void Macros_ListStartStopOneAndAll()
		{
			SessionContext context = m_Fixture.Context();
			// Drops earlier output, sends the macro list and returns only that reply.
			Func<string> list = () =>
			{
				m_Fixture.TakeConsole();
				new ListOfMacrosRequest { GlobalSessionContext = context }.SendRequest(null, null);
				return m_Fixture.TakeConsole();
			};
			// A site with a macro name and a macro name alone both start a macro; Lights on, never
			// started, must stay false.
			new StartMacroRequest { GlobalSessionContext = context }.SendRequest(new[] { "Kollector_1", "Patrol" }, null);
			new StartMacroRequest { GlobalSessionContext = context }.SendRequest(new[] { "Siren" }, null);
			string macros = list();
			Assert.Contains("Name=\"Patrol\" Running=\"true\"", macros);
			Assert.Contains("Name=\"Siren\" Running=\"true\"", macros);
			Assert.Contains("Name=\"Lights on\" Running=\"false\"", macros);

			new StopMacroRequest { GlobalSessionContext = context }.SendRequest(new[] { "Kollector_1", "Patrol" }, null);
			macros = list();
			Assert.Contains("Name=\"Patrol\" Running=\"false\"", macros);
			Assert.Contains("Name=\"Siren\" Running=\"true\"", macros);

			// Empty site and macro names stop every macro still running.
			new StopMacroRequest { GlobalSessionContext = context }.SendRequest(new[] { "", "" }, null);
			Assert.DoesNotContain("Running=\"true\"", list());

			// Without parameters: refused, not sent.
			Assert.Null(new StopMacroRequest { GlobalSessionContext = context }.SendRequest(null, null));
			// An empty array is refused just as null is.
			Assert.Null(new StartMacroRequest { GlobalSessionContext = context }.SendRequest(new string[0], null));
			Assert.DoesNotContain("Sending", m_Fixture.TakeConsole());
		}

		[Fact]
		public void LiveViewer_ShowsFramesAndStopsTheStreamWritingFrameTimes()
		{
			SessionContext context = m_Fixture.Context();
			m_Fixture.TakeConsole();
			var live = new StartMobileLiveStreamRequest { GlobalSessionContext = context };
			live.StartProcess(new[] { "Kollector_1$Camera$1", "1", "0", "10" }, 0, 1);
			// FPS above zero shows frames arrived; up to 8 s are allowed for the first ones.
			Assert.True(ServerFixture.WaitFor(() => live.FPS > 0, 8000));
			// CONTEXT holds the server's stream id as decimal text, the key of Server.Streams and
			// part of the frame-time file name.
			long stream = long.Parse(live.CONTEXT);
			Assert.True(Server.Streams.ContainsKey(stream));

			live.StopProcess();
			Assert.True(ServerFixture.WaitFor(() => !live.IsRunning));
			Assert.True(ServerFixture.WaitFor(() => !Server.Streams.ContainsKey(stream)));
			// A relative name, so the file is looked for in the current directory.
			string file = "FrameTime_" + stream + ".txt";
			Assert.Contains("Frame for", File.ReadAllText(file));
			File.Delete(file);
			string output = m_Fixture.TakeConsole();
			Assert.Contains("stop-stream?streamcontext=" + stream, output);
			// The stop request must carry streamcontext with this id, and no "instead of
			// TimeStamp" line may have been printed.
			Assert.DoesNotContain("instead of TimeStamp", output);
		}

		[Fact]
		public void PlaybackViewer_PlaysARecordingToItsEnd()
		{
			SessionContext context = m_Fixture.Context();
			m_Fixture.TakeConsole();
			// A recording of the data file that ends: played from its start to its end.
			XElement recording = Server.Data.Element("Recordings").Elements().First(r => r.Attribute("End") != null);
			DateTime start = DateTime.Parse((string)recording.Attribute("Start"), null, DateTimeStyles.AdjustToUniversal);
			var playback = new StartMobilePlaybackStreamRequest { GlobalSessionContext = context };
			// ToFileTimeUtc counts 100 ns ticks since 1601-01-01 UTC, so dividing by 10000 gives
			// milliseconds: 1601-01-01T00:00:01Z is 10,000,000 ticks, sent as "1000".
			playback.StartProcess(new[] { (string)recording.Attribute("DeviceUri"), "", (start.ToFileTimeUtc() / 10000).ToString(), "0" }, 0, 1);
			// Peek reads without clearing, so the text keeps building up until the player's EOF
			// line appears.
			Assert.True(ServerFixture.WaitFor(() => m_Fixture.Peek().Contains("Recieved EOF"), 8000));
			string stream = playback.CONTEXT;
			playback.StopProcess();
			Assert.True(ServerFixture.WaitFor(() => !playback.IsRunning));
			string file = "FrameTime_" + stream + ".txt";
			Assert.True(Regex.Matches(File.ReadAllText(file), "Frame for").Count >= 10);
			File.Delete(file);
		}

		[Fact]
		public void StopAllStreams_EndsEveryStream()
		{
			SessionContext context = m_Fixture.Context();
			// ShouldDisplay and ShouldLog are off; ToArray makes the lazy Select start both
			// streams now rather than when first enumerated.
			var streams = new[] { "Kollector_1$Camera$1", "Kollector_1$Ptz$2" }.Select(uri =>
			{
				var stream = new StartMobileLiveStreamRequest { GlobalSessionContext = context, ShouldDisplay = false, ShouldLog = false };
				stream.StartProcess(new[] { uri, "1", "0", "10" }, 0, 1);
				return stream;
			}).ToArray();
			Assert.True(ServerFixture.WaitFor(() => streams.All(s => s.FPS > 0), 8000));

			// One StopAllStreams request must empty the server's table; each client process is
			// still stopped and waited for afterwards.
			new StopAllStreamsRequest { GlobalSessionContext = context }.SendRequest(null, null);
			Assert.True(ServerFixture.WaitFor(() => Server.Streams.IsEmpty));
			foreach (var stream in streams)
			{
				stream.StopProcess();
				Assert.True(ServerFixture.WaitFor(() => !stream.IsRunning));
			}
		}

		[Fact]
		public void QuickMobile_StreamsTheTestFilesCamerasAndLogsTheirRates()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			// Matches full paths; logs from earlier runs are deleted so that Single finds this
			// run's file.
			Func<string[]> logs = () => Directory.GetFiles(dir).Where(f => Regex.IsMatch(f, @"MobileServerTestInfo_.*_log\.txt$")).ToArray();
			foreach (string old in logs())
				File.Delete(old);

			using (var test = new QAMobileTest())
			{
				test.Show();
				// A condition that never holds makes WaitFor pump messages for the full 4 s while
				// the form streams; its false result is ignored.
				ServerFixture.WaitFor(() => false, 4000);
				test.Close();
			}
			string log = File.ReadAllText(logs().Single());
			// Split(':')[0] keeps "uri (context=N)", e.g. "Kollector_1$Camera$1 (context=7):
			// FPS=12 KBPS=3" gives "Kollector_1$Camera$1 (context=7)", so Distinct counts two
			// Camera$1 streams with nonzero FPS and KBPS.
			Assert.Equal(2, Regex.Matches(log, @"Kollector_1\$Camera\$1 \(context=\d+\): FPS=[1-9]\d* KBPS=[1-9]").Cast<Match>().Select(m => m.Value.Split(':')[0]).Distinct().Count());
			Assert.Matches(@"Kollector_1\$Ptz\$2 \(context=\d+\): FPS=[1-9]", log);
			foreach (string frames in Directory.GetFiles(".", "FrameTime_*.txt"))
				File.Delete(frames);
		}

		/// <summary>A reply that comes after a CRLF.</summary>
		private class CrLfReply : WebResponse
		{
			/// <summary>
			/// Each call returns a new stream whose text begins with CRLF before the XML.
			/// </summary>
			public override Stream GetResponseStream()
			{
				return new MemoryStream(Encoding.UTF8.GetBytes("\r\n<Response><Header><Result>0</Result></Header>" +
					"<Data><Devices><SimpleCamera Name=\"Entrance\" Uri=\"Kollector_1$Camera$1\" /></Devices></Data></Response>"));
			}
		}

		[Fact]
		public void TypedReply_AfterCrLf_IsParsed()
		{
			// The parser must skip the leading CRLF and fill the typed reply, with one camera in
			// Data.Devices.
			var reply = ResponseHelper.GetResponseFromWebResponse(new CrLfReply(), typeof(GetDeviceListResponse)) as GetDeviceListResponse;
			Assert.True(ResponseHelper.IsResponseOk(reply));
			Assert.Equal("Entrance", reply.Data.Devices.Single().Name);
		}
	}
}
