using System;
using System.Collections.Generic;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Services.Ack;
using ValnebexWebServer;
using Xunit;

namespace ValnebexWebSilverlightCore.Tests
{
	public class AckTests
	{
		[Fact]
		public void Acks_WhileLoggedIn_ThenTheServerGoneFor40s_SetsServerDownAndStopsTheManagers()
		{
			using (var plugin = new Plugin(18110))
			{
				Plugin.LogIn("admin", "admin");
				var main = (MainViewModel)Plugin.Current;
				StreamsAckManagementService.Instance.Register(77);
				Dictionary<string, string> ack = null;
				Plugin.Pump(() => plugin.Server.Acks.TryGetValue(main.SessionValnebexId, out ack) && ack["numberofstreams"] == "1");
				Assert.Equal("77", ack["stream1_context"]);

				plugin.Server.Dispose();
				Plugin.Pump(() => main.IsServerDown, 90);

				// The ack thread is stopped: a server back on the port gets no more acks (every 500 ms
				// while a stream is registered), once a request that was already under way is through.
				using (var again = new WebServer(18110, System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "webserver-data.xml")))
				{
					again.Sessions[main.SessionValnebexId] = "admin";
					again.Start();
					Plugin.PumpFor(1000);
					again.Acks.Clear();
					Plugin.PumpFor(1500);
					Assert.Empty(again.Acks);
				}
			}
		}
	}
}
