// Stand-in for Silverlight's application model (System.Windows.Application, Deployment, SilverlightHost):
// the browser plug-in creates the Application, sets Host.Source to the xap's address, raises Startup and
// pumps the dispatcher; here a host program or a test does that through the host-side members.
using System.Collections.Generic;
using System.Windows.Threading;

namespace System.Windows
{
	public class Application
	{
		private static Application s_Current;

		public Application()
		{
			s_Current = this;
		}

		public static Application Current
		{
			get { return s_Current; }
		}

		public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

		private static readonly SilverlightHost s_Host = new SilverlightHost();

		/// <summary>The plug-in hosting the application; one per page.</summary>
		public SilverlightHost Host
		{
			get { return s_Host; }
		}

		/// <summary>Host side: the plug-in, whose Source the host sets before it creates the Application.</summary>
		public static SilverlightHost PluginHost
		{
			get { return s_Host; }
		}

		public UIElement RootVisual { get; set; }

		public event StartupEventHandler Startup;
		public event EventHandler Exit;
		public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

		/// <summary>Host side: raises Startup with the object tag's InitParams.</summary>
		public void RaiseStartup(IDictionary<string, string> initParams)
		{
			if (Startup != null)
				Startup(this, new StartupEventArgs(initParams ?? new Dictionary<string, string>()));
		}

		/// <summary>Host side: raises Exit.</summary>
		public void RaiseExit()
		{
			if (Exit != null)
				Exit(this, EventArgs.Empty);
		}

		/// <summary>Host side: raises UnhandledException; true when a handler set Handled.</summary>
		public bool RaiseUnhandledException(Exception ex)
		{
			var e = new ApplicationUnhandledExceptionEventArgs(ex, false);
			if (UnhandledException != null)
				UnhandledException(this, e);
			return e.Handled;
		}
	}

	public class SilverlightHost
	{
		/// <summary>The xap's address; the plug-in (here the host) sets it.</summary>
		public Uri Source { get; set; }
	}

	public class Deployment
	{
		private static readonly Deployment s_Current = new Deployment();

		public static Deployment Current
		{
			get { return s_Current; }
		}

		public Dispatcher Dispatcher { get; } = new Dispatcher();
	}

	public delegate void StartupEventHandler(object sender, StartupEventArgs e);

	public sealed class StartupEventArgs : EventArgs
	{
		public StartupEventArgs(IDictionary<string, string> initParams)
		{
			InitParams = initParams;
		}

		public IDictionary<string, string> InitParams { get; }
	}

	public class ApplicationUnhandledExceptionEventArgs : EventArgs
	{
		public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
		{
			ExceptionObject = ex;
			Handled = handled;
		}

		public Exception ExceptionObject { get; set; }
		public bool Handled { get; set; }
	}
}
