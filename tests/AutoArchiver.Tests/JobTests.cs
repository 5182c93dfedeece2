/*
 * Runs the auto-archiver form end to end, with a fresh Harness in each test. Without saved
 * settings, showing the form opens a login dialog that LoginDriver answers from a timer. With
 * saved autostart settings, showing the form starts archiving at once. The tests check status
 * text, event log entries, control states, the ini file and the files written to drive folders.
 * The Harness arguments select each case: a fast or slow transfer, a changed password, a late
 * recording start, or a drive too small.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AutoArchiver.Tests
{
	/// <summary>One test a job of the auto-archiver, each run from the form's start as Program.Main runs it.</summary>
	public class JobTests
	{
		// Archive window of an autostart run with EndTime 00:00 and 24 hours: the previous day.
		static string ExpectedArchiveName()
		{
			// Today's midnight less 24 hours is yesterday's start; the u format's colons become
			// dots for use in a file name.
			DateTime start = DateTime.Today - TimeSpan.FromHours(24);
			return ("Archive - " + start.ToString("u")).Replace(":", ".");
		}

		/// <summary>
		/// Answers the modal Login dialog from a UI timer: a wrong password first, then the right one.
		/// Records whether the dialog was still open after the refusal.
		/// </summary>
		sealed class LoginDriver : IDisposable
		{
			/// <summary>
			/// A WinForms timer, so its ticks run on the UI thread even inside the login dialog's
			/// modal loop.
			/// </summary>
			readonly Timer m_Timer = new Timer { Interval = 100 };
			/// <summary>
			/// 0 before the wrong password is typed, 1 before the right one, 2 once both are sent.
			/// </summary>
			int m_Step;
			public bool StayedOpenAfterRefusal;
			public bool MessageShown;

			public LoginDriver(string password)
			{
				m_Timer.Tick += (s, e) =>
				{
					Form login = Application.OpenForms.OfType<Login>().FirstOrDefault();
					// Message boxes are found by type name; the first one open is closed and
					// nothing else is done in that tick.
					Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
					if (box != null)
					{
						MessageShown = true;
						box.Close();
						return;
					}
					// With no dialog open, or after two attempts, a tick does nothing.
					if (login == null || m_Step >= 2)
						return;
					var user = Harness.Get<TextBox>(login, "_txtUserName");
					var pwd = Harness.Get<TextBox>(login, "_txtPassword");
					if (m_Step == 1)
						StayedOpenAfterRefusal = pwd.Text == "";
					user.Text = "admin";
					pwd.Text = m_Step == 0 ? "wrong" : password;
					m_Step++;
					// Clicked from the message loop, so that this tick returns before the click's own
					// modal message box runs (a timer doesn't tick while its handler runs).
					Button btn = Harness.Get<Button>(login, "_btnLogin");
					login.BeginInvoke((Action)(() => btn.PerformClick()));
				};
				m_Timer.Start();
			}

			public void Dispose()
			{
				m_Timer.Dispose();
			}
		}

		[Fact]
		public void FirstRun_LoginRefusesWrongPassword_ThenListsDrivesAndDevices()
		{
			using (var h = new Harness())
			using (var driver = new LoginDriver("admin123"))
			{
				// The asserts below rely on Show returning only after the login has been answered.
				h.Form.Show();
				Assert.True(driver.MessageShown);
				Assert.True(driver.StayedOpenAfterRefusal);
				Assert.Equal("admin", h.Control<TextBox>("_txtUserName").Text);
				var drives = h.Control<ComboBox>("_cbDrives").Items.Cast<object>().Select(d => d.ToString()).ToArray();
				// Only the two removable drives are listed, shown as path, three spaces and label
				// in brackets; G is listed despite its 1024 free bytes.
				Assert.Equal(new[] { @"E:\   (Backup)", @"G:\   (Small)" }, drives);
				// Three devices across both transmitters, each shown as device name, two dashes
				// and transmitter name.
				Assert.Equal(3, h.Control<ListBox>("_lbDevices").Items.Count);
				Assert.Equal("Door camera -- Entrance", h.Control<ListBox>("_lbDevices").Items[0].ToString());
			}
		}

		[Fact]
		public void SaveAndExit_WritesSettingsWithEncryptedCredentials_AndCloses()
		{
			using (var h = new Harness())
			using (new LoginDriver("admin123"))
			{
				h.Form.Show();
				h.Control<ComboBox>("_cbDrives").SelectedIndex = 0;
				h.Control<NumericUpDown>("_txtHours").Value = 12;
				Button save = h.Control<Button>("_btnSaveAndExit");
				Assert.True(save.Enabled);
				save.PerformClick();
				// The form is closed and disposed within PerformClick itself.
				Assert.True(h.Form.IsDisposed);

				var ini = File.ReadAllLines(h.IniPath).Where(l => l.Contains("="))
					.ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
				Assert.Equal("1", ini["Autostart"]);
				Assert.Equal(@"E:\", ini["Drive"]);
				Assert.Equal("00:00:00", ini["EndTime"]);
				Assert.Equal("12", ini["Hours"]);
				Assert.NotEqual("admin", ini["User"]);
				Assert.Equal("admin", Harness.Unprotect(ini["User"]));
				Assert.Equal("admin123", Harness.Unprotect(ini["Password"]));
			}
		}

		[Fact]
		public void Autostart_ArchivesLastHoursToTheDrive_AndClosesItself()
		{
			// At 200000 bytes a second the archive finishes well within the 30 s wait.
			using (var h = new Harness(rate: 200000))
			{
				h.SaveSettings(@"E:\");
				int maxProgress = 0;
				h.Form.Show();
				Assert.Equal("Start Archiving...", h.Status);
				Assert.False(h.Control<GroupBox>("_gbSettings").Enabled);
				// The progress bar is sampled only while the form lives, since its controls are
				// gone afterwards.
				Assert.True(Harness.PumpUntil(() =>
				{
					if (!h.Form.IsDisposed)
						maxProgress = Math.Max(maxProgress, h.Control<ProgressBar>("_pbProgress").Value);
					return h.Form.IsDisposed;
				}, 30000));

				Assert.True(maxProgress > 0);
				string archive = Path.Combine(h.DriveFolder("E"), ExpectedArchiveName());
				Assert.True(File.Exists(archive));
				// 24 hours of 3600 + 360 + 3600 bytes an hour, plus the archive's header and index.
				Assert.True(new FileInfo(archive).Length > 24 * 7560);
				Assert.Contains("Start Archiving...", h.EventLogMessages());
				Assert.Contains("Archive completed", h.EventLogMessages());
			}
		}

		[Fact]
		public void Autostart_WrongSavedCredentials_ShowsErrorAndStaysOpen()
		{
			using (var h = new Harness(password: "changed"))
			{
				h.SaveSettings(@"E:\");
				h.Form.Show();
				// The form must not close itself within 1 s.
				Assert.False(Harness.PumpUntil(() => h.Form.IsDisposed, 1000));
				Assert.Equal("Error: Wrong credentials", h.Status);
				ComboBox drives = h.Control<ComboBox>("_cbDrives");
				Assert.False(drives.Enabled);
				Assert.Equal(@"E:\", drives.SelectedItem.ToString());
			}
		}

		/// <summary>
		/// The first case starts recording long after the archive window, leaving no data; the
		/// second case uses drive G, whose 1024 free bytes are too few.
		/// </summary>
		[Theory]
		[InlineData(@"E:\", "2098-01-01T00:00:00", "GetEstimatedSize: No data")]
		[InlineData(@"G:\", "2020-01-01T00:00:00", "Start Archiving failed: No free space on disk")]
		public void Autostart_RefusesEmptyOrTooLargeArchive(string drive, string recordedFrom, string status)
		{
			using (var h = new Harness(recordedFrom: recordedFrom))
			{
				h.SaveSettings(drive);
				h.Form.Show();
				Assert.Equal(status, h.Status);
				Assert.Contains(status, h.EventLogMessages());
				Assert.False(h.Control<Button>("_btnAbort").Enabled);
				Assert.True(h.Control<Timer>("_timer").Enabled);
				// No file may appear in the drive's folder; a folder never created passes too.
				Assert.False(Directory.Exists(h.DriveFolder(drive.Substring(0, 1))) &&
					Directory.GetFiles(h.DriveFolder(drive.Substring(0, 1))).Any());
			}
		}

		[Fact]
		public void Autostart_WithTheSavedDriveNoLongerListed_StartsTheCloseTimer()
		{
			using (var h = new Harness())
			{
				h.SaveSettings(@"Z:\");
				h.Form.Show();
				// Z is none of the data file's drives, so nothing can be selected.
				Assert.Equal(-1, h.Control<ComboBox>("_cbDrives").SelectedIndex);
				Assert.True(h.Control<Timer>("_timer").Enabled);
			}
		}

		[Fact]
		public void Abort_StopsTheArchive_BarAtZero()
		{
			// At 10000 bytes a second the 181440 bytes take about 18 s, so the archive is still
			// running when the bar first moves.
			using (var h = new Harness(rate: 10000))
			{
				h.SaveSettings(@"E:\");
				h.Form.Show();
				ProgressBar bar = h.Control<ProgressBar>("_pbProgress");
				Assert.True(Harness.PumpUntil(() => bar.Value > 0, 10000));
				Button abort = h.Control<Button>("_btnAbort");
				Assert.True(abort.Enabled);
				abort.PerformClick();
				// A condition that never holds makes PumpUntil pump the full 500 ms, giving the
				// abort time to finish.
				Harness.PumpUntil(() => false, 500);

				Assert.Equal("Archive aborted", h.Status);
				Assert.Equal(0, bar.Value);
				Assert.False(abort.Enabled);
				Assert.Empty(Directory.GetFiles(h.DriveFolder("E")));
			}
		}

		[Fact]
		public void UncheckingAutostart_UnlocksSettings_AndButtonsFollow()
		{
			// No recorded data in the window, so autostart refuses and the form stays open for the
			// settings checks.
			using (var h = new Harness(recordedFrom: "2098-01-01T00:00:00"))
			{
				h.SaveSettings(@"E:\");
				h.Form.Show();
				GroupBox settings = h.Control<GroupBox>("_gbSettings");
				Assert.False(settings.Enabled);

				// The settings unlock at once, within the Checked setter, without pumping.
				h.Control<CheckBox>("_chkAutoStart").Checked = false;
				Assert.True(settings.Enabled);
				Assert.True(h.Control<Button>("_btnSaveAndExit").Enabled);
				Assert.False(h.Control<Button>("_btnAbort").Enabled);

				h.Control<ComboBox>("_cbDrives").SelectedIndex = -1;
				Assert.False(h.Control<Button>("_btnSaveAndExit").Enabled);
			}
		}
	}
}
