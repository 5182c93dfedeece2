using System;
using Valnebex.Web.Silverlight.Core.AppModel;
using Xunit;

namespace ValnebexWebSilverlightCore.Tests
{
	/// <summary>One login shared by the tests of the trees and the commands.</summary>
	public sealed class LoggedIn : IDisposable
	{
		internal readonly Plugin Plugin;
		public readonly MainViewModel Main;

		public LoggedIn()
		{
			Plugin = new Plugin(18120);
			Tests.Plugin.LogIn("admin", "admin");
			Main = Assert.IsType<MainViewModel>(Tests.Plugin.Current);
			Tests.Plugin.Pump(() => Main.LiveRoot[0].LiveTreeSites.Count == 2);
		}

		public void Dispose()
		{
			Plugin.Dispose();
		}
	}
}
