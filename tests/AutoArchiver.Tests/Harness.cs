/*
 * Runs the auto-archiver form against a per-test data file with one admin user, four drives and
 * two transmitters whose devices record from recordedFrom on. Environment variables point the
 * program at that file and keep the event log as files under Dir. SaveSettings writes the ini file
 * the form reads at start, with user and password protected by DPAPI. Tests reach controls by
 * reflection and pump the UI with PumpUntil, and Dispose closes the form and removes the ini and
 * Dir.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AutoArchiver;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace AutoArchiver.Tests
{
	/// <summary>
	/// Runs the program's own form the way Program.Main does, against a stand-in data file written for the
	/// test, with the form's own ini file and the Event Log kept as files.
	/// </summary>
	sealed class Harness : IDisposable
	{
		/// <summary>
		/// Unique for each Harness, so each test gets its own data, drive folders and event log.
		/// </summary>
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "aa-tests-" + Guid.NewGuid().ToString("N"));
		public AutoArchiverForm Form;
		public string IniPath;

		/// <summary>
		/// A password different from the one SaveSettings protects makes the saved credentials
		/// wrong; rate becomes transferBytesPerSecond.
		/// </summary>
		public Harness(string password = "admin123", string recordedFrom = "2020-01-01T00:00:00", long rate = 0)
		{
			Directory.CreateDirectory(Dir);
			// Each drive maps to the subfolder of Dir named by its folder attribute, which is what
			// DriveFolder returns.
			File.WriteAllText(Path.Combine(Dir, "data.xml"),
$@"<recorder nucleusIP=""127.0.0.1"" transferBytesPerSecond=""{rate}"">
  <users><user name=""admin"" password=""{password}"" /></users>
  <site type=""1"" id1=""1001"" id2=""1"" ip=""127.0.0.1"" name=""Main"">
    <drives>
      <drive path=""E:\"" label=""Backup"" type=""MQS_DT_REMOVABLE"" freeBytes=""8589934592"" folder=""E"" />
      <drive path=""G:\"" label=""Small"" type=""MQS_DT_REMOVABLE"" freeBytes=""1024"" folder=""G"" />
      <drive path=""F:\"" label=""Card"" type=""MQS_DT_COMPACTFLASH"" freeBytes=""8589934592"" folder=""F"" />
      <drive path=""M:\"" label=""Mirror"" type=""MQS_DT_TOWERS_LOCAL_MIRROR"" freeBytes=""8589934592"" folder=""M"" />
    </drives>
    <databases>
      <database name=""AVDB"" fullPath=""D:\AVDB"" isArchive=""false"">
        <transmitter type=""2"" id1=""2001"" id2=""1"" name=""Entrance"">
          <device id=""1"" type=""video"" name=""Door camera"" bytesPerHour=""3600""><recorded from=""{recordedFrom}"" to=""2099-01-01T00:00:00"" /></device>
          <device id=""2"" type=""audio"" name=""Door microphone"" bytesPerHour=""360""><recorded from=""{recordedFrom}"" to=""2099-01-01T00:00:00"" /></device>
        </transmitter>
        <transmitter type=""2"" id1=""2002"" id2=""1"" name=""Parking"">
          <device id=""1"" type=""video"" name=""Gate camera"" bytesPerHour=""3600""><recorded from=""{recordedFrom}"" to=""2099-01-01T00:00:00"" /></device>
        </transmitter>
      </database>
    </databases>
  </site>
</recorder>");
			Environment.SetEnvironmentVariable("VALNEBEX_DATA", Path.Combine(Dir, "data.xml"));
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Dir, "eventlog"));
			Form = new AutoArchiverForm();
			// The ini path comes from the form's private field, so tests write and check the very
			// file the form uses; an existing one is removed so the form starts without saved
			// settings.
			IniPath = Get<string>(Form, "_iniFileName");
			if (File.Exists(IniPath))
				File.Delete(IniPath);
		}

		/// <summary>Saved settings as Save &amp; Exit writes them, credentials under DPAPI.</summary>
		public void SaveSettings(string drive, string user = "admin", string password = "admin123")
		{
			Directory.CreateDirectory(Path.GetDirectoryName(IniPath));
			// Autostart=1 makes the form archive as soon as it is shown; EndTime 00:00:00 with
			// Hours 24 selects the previous day.
			File.WriteAllText(IniPath, "[AutoArchiver]\nAutostart=1\nDrive=" + drive + "\nEndTime=00:00:00\nHours=24\nUser=" +
				Protect(user) + "\nPassword=" + Protect(password) + "\n");
		}

		public static string Protect(string s)
		{
			// No extra entropy and CurrentUser scope, so only the same Windows user can undo it,
			// as Unprotect does.
			return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(s), null, DataProtectionScope.CurrentUser));
		}

		public static string Unprotect(string s)
		{
			return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(s), null, DataProtectionScope.CurrentUser));
		}

		public string DriveFolder(string name)
		{
			return Path.Combine(Dir, name);
		}

		public string[] EventLogMessages()
		{
			string dir = Path.Combine(Dir, "eventlog");
			if (!Directory.Exists(dir))
				return new string[0];
			// The last line of each .log file, trimmed of NULs and spaces, is taken as that file's
			// message; no folder means no messages.
			return Directory.GetFiles(dir, "*.log", SearchOption.AllDirectories)
				.Select(f => File.ReadAllLines(f).Last().Trim('\0', ' ')).ToArray();
		}

		public string Status
		{
			get
			{
				StatusStrip s = Get<StatusStrip>(Form, "_statusStrip");
				return s.Items.Count > 0 ? s.Items[0].Text : "";
			}
		}

		public static T Get<T>(object o, string field)
		{
			// Looks only on the runtime type, so the field must be declared there; a missing field
			// makes GetField return null and GetValue throw.
			return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}

		public T Control<T>(string field)
		{
			return Get<T>(Form, field);
		}

		/// <summary>Pumps the UI until the condition holds or the time is up; the condition's last value.</summary>
		public static bool PumpUntil(Func<bool> condition, int ms)
		{
			var sw = Stopwatch.StartNew();
			while (!condition())
			{
				if (sw.ElapsedMilliseconds > ms)
					return false;
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return true;
		}

		public void Dispose()
		{
			if (!Form.IsDisposed)
			{
				Form.Close();
				Application.DoEvents();
			}
			if (File.Exists(IniPath))
				File.Delete(IniPath);
			// An IOException, such as a file still open, is ignored so cleanup doesn't fail the
			// test.
			try { Directory.Delete(Dir, true); } catch (IOException) { }
		}
	}
}
