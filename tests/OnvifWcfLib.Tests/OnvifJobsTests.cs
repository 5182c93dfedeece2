/*
 * Runs the library's tester jobs against local Camera servers started per test from
 * camera-settings.xml, each on its own port, and checks the trace output. Each test sets the
 * static TesterSettings its job reads, runs the job, then counts matching lines through Log and
 * expects no error lines where the job should succeed. One test calls the event service client
 * directly. Another points the library's ini lookup at a temporary folder tree to check the custom
 * message encoder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel.Channels;
using OnvifCamera;
using OnvifWcfLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OnvifWcfLib.Tests
{
	/// <summary>
	/// The tester's jobs against the camera stand-in (cameras on 127.0.0.1:18088-18099, the
	/// notification gate on 18300-18319); each test reads what the library logs.
	/// </summary>
	public class OnvifJobsTests
	{
		/// <summary>
		/// Joins Trace.Listeners when created and leaves on dispose, so only output inside a test's
		/// using block is caught; every access to Lines is under a lock.
		/// </summary>
		class Log : TraceListener
		{
			public readonly List<string> Lines = new List<string>();
			public Log() { Trace.Listeners.Add(this); }
			public override void Write(string message) { lock (Lines) Lines.Add(message); }
			public override void WriteLine(string message) { lock (Lines) Lines.Add(message); }
			/// <summary>
			/// Counts entries containing the text anywhere, so one pattern may match several kinds
			/// of line.
			/// </summary>
			public int Count(string text) { lock (Lines) return Lines.Count(l => l.Contains(text)); }
			public string[] Errors { get { lock (Lines) return Lines.Where(l => l.StartsWith(" !! ")).ToArray(); } }
			protected override void Dispose(bool disposing) { Trace.Listeners.Remove(this); base.Dispose(disposing); }
		}

		static Camera StartCamera(int port, Action<CameraSettings> change = null)
		{
			// Every camera starts from the same settings file; change edits that loaded copy
			// before the camera starts.
			var settings = CameraSettings.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "camera-settings.xml"));
			if (change != null)
				change(settings);
			var camera = new Camera(port, settings);
			camera.Start();
			return camera;
		}

		static string Device(int port) { return "http://127.0.0.1:" + port + "/onvif/device_service"; }

		static void SetTimeCheck(int port, string user, string psw)
		{
			// These settings are static and outlive a test, so each test sets the ones its job
			// reads.
			TesterSettings.TimeCheckUri = Device(port);
			TesterSettings.TimeCheckUser = user;
			TesterSettings.TimeCheckPassword = psw;
		}

		[Fact]
		public void DeviceMgmt_AnswersWithEveryKindOfCredentials()
		{
			using (StartCamera(18088))
			using (StartCamera(18089, s => { s.AllowAnonymous = true; s.Hostname = "open-camera"; }))
			using (var log = new Log())
			{
				// Entries are separated by semicolons, each holding URL, security kind, user and
				// password; the anonymous entry leaves user and password empty.
				TesterSettings.Devices = Device(18089) + ",Anonymous,,;" + Device(18088) + ",HttpBasic,admin,admin;"
					+ Device(18088) + ",HttpDigest,admin,admin;" + Device(18088) + ",MessagePasswordDigest,root,root";
				SetTimeCheck(18088, "root", "root");
				OnvifWcfLibTester.TestDeviceMgmt1();

				Assert.Empty(log.Errors);
				// One time line per device entry, matched on today's UTC date in dd/MM/yyyy form.
				Assert.Equal(4, log.Count("GetSystemDateAndTime - OK: UTC=" + DateTime.UtcNow.ToString("dd/MM/yyyy")));
				// Two hostname lines per entry: the one anonymous entry gives two, the three
				// entries on port 18088 give six.
				Assert.Equal(2, log.Count("GetHostname - OK: open-camera"));
				Assert.Equal(6, log.Count("GetHostname - OK: onvif-camera"));
				// One capabilities line per entry, each naming its own camera's media service.
				Assert.Equal(1, log.Count("GetCapabilities - OK: MediaServiceUri=http://127.0.0.1:18089/onvif/media_service"));
				Assert.Equal(3, log.Count("GetCapabilities - OK: MediaServiceUri=http://127.0.0.1:18088/onvif/media_service"));
			}
		}

		[Fact]
		public void DeviceMgmt_WrongCredentialsAreRefusedAndLogged()
		{
			using (StartCamera(18090))
			using (var log = new Log())
			{
				// The first three entries carry a wrong password and the last none at all; each
				// should fail.
				TesterSettings.Devices = Device(18090) + ",HttpBasic,admin,wrong;" + Device(18090) + ",HttpDigest,admin,wrong;"
					+ Device(18090) + ",MessagePasswordDigest,admin,wrong;" + Device(18090) + ",Anonymous,,";
				SetTimeCheck(18090, "root", "wrong");
				OnvifWcfLibTester.TestDeviceMgmt1();

				// One exception for the time check and one for each of the four entries, and no
				// hostname is read.
				Assert.Equal(1, log.Count("TestTimeCheckingSecurity - Exception"));
				Assert.Equal(4, log.Count("TestDeviceMgmt - Exception"));
				Assert.Equal(0, log.Count("GetHostname - OK"));
			}
		}

		[Fact]
		public void TimeCheckingSecurity_DigestFollowsTheCameraClock()
		{
			// the camera's clock is an hour ahead; its UsernameToken check allows 5 minutes
			using (StartCamera(18095, s => s.ClockOffset = 3600))
			using (var log = new Log())
			{
				SetTimeCheck(18095, "root", "root");
				OnvifWcfLibTester.TestTimeCheckingSecurity();

				// No error despite the hour's offset, which lies outside the allowed 5 minutes
				// unless the digest is built from the camera's time.
				Assert.Empty(log.Errors);
			}
		}

		[Fact]
		public void MediaService_CountsTheProfiles()
		{
			using (StartCamera(18091))
			using (var log = new Log())
			{
				TesterSettings.Devices = Device(18091) + ",HttpDigest,admin,admin";
				OnvifWcfLibTester.TestMediaService();

				Assert.Empty(log.Errors);
				// Two profiles on the default settings, logged with the media service URL and
				// security kind.
				Assert.Equal(1, log.Count("TestMediaService[http://127.0.0.1:18091/onvif/media_service, HttpDigest]: Tested(NProfiles=2)"));
			}
		}

		[Fact]
		public void PullPoint_PullsRenewsAndUnsubscribes()
		{
			using (StartCamera(18092))
			using (var log = new Log())
			{
				TesterSettings.Devices = Device(18092) + ",HttpBasic,admin,admin";
				OnvifWcfLibTester.TestPullPointService();

				Assert.Empty(log.Errors);
				Assert.Equal(1, log.Count("TestPullPointService - GetEventProperties OK"));
				Assert.Equal(1, log.Count("SetSynchronizationPoint OK"));
				// Four notifications pulled in all, two of them with the motion alarm topic.
				Assert.Equal(1, log.Count(", NNotifs=4]"));
				Assert.Equal(2, log.Count("-- Topic: tns1:VideoSource/MotionAlarm"));
				Assert.Equal(1, log.Count("CheckPullPointSubscription - Renew OK"));
				Assert.Equal(1, log.Count("CheckPullPointSubscription - Unsubscribe OK"));
			}
		}

		[Fact]
		public void EventService_RepliesInTheNotificationNamespacesAreRead()
		{
			using (StartCamera(18096))
			using (var se = new ServiceEntry<Event.EventPortTypeClient, Event.EventPortType>("http://127.0.0.1:18096/onvif/event_service",
				new WcfCredentials(SecurityKind.HttpBasic, "admin", "admin")))
			{
				bool fixedTopicSet;
				Event.TopicSetType topicSet;
				string[] dialects, filters, policies, schemas;
				// Needed because any is passed by ref below; the out call here overwrites it
				// first.
				System.Xml.XmlElement[] any = new System.Xml.XmlElement[0];
				se.Client.GetEventProperties(out fixedTopicSet, out topicSet, out dialects, out filters, out policies, out schemas, out any);
				Assert.True(fixedTopicSet);
				Assert.Equal(new[] { "VideoSource", "Device" }, topicSet.Any.Select(e => e.LocalName));

				DateTime currentTime;
				DateTime? terminationTime;
				se.Client.CreatePullPointSubscription(null, "PT30S", null, ref any, out currentTime, out terminationTime);
				Assert.InRange(currentTime.ToUniversalTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
				// The termination time must be the requested 30 s after the camera's current time,
				// to the nearest second.
				Assert.Equal(30, (terminationTime.Value - currentTime).TotalSeconds, 0);
			}
		}

		[Fact]
		public void EventPush_GateReceivesNotifyRenewsAndUnsubscribes()
		{
			using (StartCamera(18093))
			using (var log = new Log())
			{
				TesterSettings.Devices = Device(18093) + ",HttpDigest,admin,admin";
				// The local address and port the notification gate listens on for the camera's
				// Notify calls.
				TesterSettings.LocalAddress = "127.0.0.1";
				TesterSettings.NotificationPort = 18300;
				OnvifWcfLibTester.TestEventService1();

				Assert.Empty(log.Errors);
				Assert.Equal(1, log.Count("CheckBaseNotificationService - Subscribe OK: http://127.0.0.1:18093/onvif/event_service"));
				// one Notify after Subscribe and one after each synchronization point
				Assert.Equal(3, log.Count("BaseNotificationPoint - OnNotify from: 127.0.0.1"));
				// Each of the three Notify messages carries the video source token once.
				Assert.Equal(3, log.Count("Value=\"VideoSourceToken_1\""));
				Assert.Equal(1, log.Count("NotificationSubscription.Renew(upto"));
				Assert.Equal(1, log.Count("NotificationSubscription.Unsubscribe OK"));
				Assert.Equal(1, log.Count("BaseNotificationPoint Closed"));
			}
		}

		[Fact]
		public void CustomEncoder_UsedWhenTheIniFlagIsSet()
		{
			// Manager is not public, so it is found by name in the library's assembly; its static
			// cache field is reset to -1 before use and again in finally.
			Type manager = typeof(WcfCredentials).Assembly.GetType("OnvifWcfLib.Manager");
			FieldInfo cache = manager.GetField("_isCustomEncoderNeeded", BindingFlags.NonPublic | BindingFlags.Static);
			string oldDir = Environment.CurrentDirectory;
			string top = Path.Combine(Path.GetTempPath(), "onvif-ini-" + Guid.NewGuid().ToString("N"));
			// Puts ThirdParty.ini at ..\..\VNData\Settings\Config relative to the working folder
			// set below.
			Directory.CreateDirectory(Path.Combine(top, "VNData", "Settings", "Config"));
			Directory.CreateDirectory(Path.Combine(top, "a", "b"));
			File.WriteAllText(Path.Combine(top, "VNData", "Settings", "Config", "ThirdParty.ini"), "[Onvif]\r\nUseWcfCustomEncoder=1\r\n");
			try
			{
				Environment.CurrentDirectory = Path.Combine(top, "a", "b");
				cache.SetValue(null, -1);
				// With the flag set, the first element of the binding must be the custom encoder;
				// 5 is passed as the call's third argument.
				var binding = (CustomBinding)manager.GetMethod("CreateClientBinding").Invoke(null, new object[] { SecurityKind.HttpBasic, AddressingVersion.None, 5 });
				Assert.Equal("OnvifMessageEncodingBindingElement", binding.Elements[0].GetType().Name);

				// the camera puts a wsse:Security header with mustUnderstand into every reply
				using (StartCamera(18094, s => s.ReplySecurityHeader = true))
				using (var log = new Log())
				{
					TesterSettings.Devices = Device(18094) + ",HttpBasic,admin,admin";
					SetTimeCheck(18094, "root", "root");
					OnvifWcfLibTester.TestDeviceMgmt1();

					Assert.Empty(log.Errors);
					// Two hostname lines show that replies carrying the must-understand header
					// were still read.
					Assert.Equal(2, log.Count("GetHostname - OK: onvif-camera"));
				}
			}
			finally
			{
				// The working folder is restored before the delete, since Windows can't remove a
				// folder that is the current directory.
				Environment.CurrentDirectory = oldDir;
				cache.SetValue(null, -1);
				Directory.Delete(top, true);
			}
		}
	}
}
