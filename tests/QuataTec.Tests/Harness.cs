using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuataTec.Tests
{
	/// <summary>The web-server stand-in in-process on 127.0.0.1:18201 with its data file, the
	/// tool's port setting pointed at it, and the tool's console output captured.</summary>
	public sealed class ServerFixture : IDisposable
	{
		public const int Port = 18201;
		public ValnebexWebServer.WebServer Server { get; }
		private readonly StringBuilder m_Console = new StringBuilder();
		/// <summary>The synchronized writer locks itself.</summary>
		private readonly TextWriter m_Writer;

		public ServerFixture()
		{
			Server = new ValnebexWebServer.WebServer(Port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "webserver-data.xml"));
			Server.Start();
			Properties.Settings.Default["ServerPort"] = Port;
			m_Writer = TextWriter.Synchronized(new StringWriter(m_Console));
			Console.SetOut(m_Writer);
		}

		/// <summary>The console output since the last call.</summary>
		public string TakeConsole()
		{
			lock (m_Writer)
			{
				string text = m_Console.ToString();
				m_Console.Clear();
				return text;
			}
		}

		/// <summary>The console output since the last TakeConsole.</summary>
		public string Peek()
		{
			lock (m_Writer)
				return m_Console.ToString();
		}

		public void Dispose()
		{
			Server.Dispose();
		}

		/// <summary>A session context on the stand-in, logged in when a password is given.</summary>
		public SessionContext Context(string password = "admin")
		{
			var context = new SessionContext { NucleusIP = "127.0.0.1" };
			if (password != null)
				new LoginRequest { GlobalSessionContext = context }.SendRequest(new[] { "integration", "admin", password }, null);
			return context;
		}

		/// <summary>Pumps the forms' messages until the condition holds or the time is over.</summary>
		public static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!condition())
			{
				if (DateTime.Now > end)
					return false;
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return true;
		}

		/// <summary>Presses a key in a control, as the user does.</summary>
		public static void PressKey(Control control, Keys key)
		{
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyEventArgs(key) });
		}
	}

	[CollectionDefinition("server")]
	public class ServerCollection : ICollectionFixture<ServerFixture> { }
}
