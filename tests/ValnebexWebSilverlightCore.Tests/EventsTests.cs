/*
 * Two alarm tests, each with its own Plugin and server port. The first logs in through the login
 * view and waits until the data file's alarm reaches MainViewModel.Alarms and puts the named
 * toggle into its "Highlighted" visual state. The second starts EventsManager on a session the
 * server does not know, sees that nothing arrives, then registers the server session and expects
 * exactly one delivery.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.DomainModel.Alarms;
using Valnebex.Web.Silverlight.Core.Events;
using Xunit;

namespace ValnebexWebSilverlightCore.Tests
{
    public class EventsTests
    {
        [Fact]
        public void NewAlarmReachesTheMainViewAndHighlightsTheAlarmsToggle()
        {
            using (var plugin = new Plugin(18160))
            {
                // The main view's alarms toggle, closed.
                var toggle = new ToggleButton { Name = "alarmsToggle" };
                // Placed in the page before the login, so the toggle already exists when the first
                // alarm arrives.
                VideoViews.LayoutRoot(plugin).Children.Add(toggle);

                Plugin.LogIn("admin", "admin");
                var main = Assert.IsType<MainViewModel>(Plugin.Current);

                // The data file's alarm falls due a second after the first poll of the session.
                Plugin.Pump(() => main.Alarms.Count == 1 && VisualStateManager.GetCurrentState(toggle) == "Highlighted");
                Alarm alarm = main.Alarms.Single();
                Assert.Equal(AlarmType.AlarmExternal, alarm.AlarmType);
                Assert.Equal("Entrance", alarm.DeviceName);
                Assert.Equal("Kollector_1$Camera$1", alarm.DeviceUri);
                Assert.Equal(1234UL, alarm.AlarmValue);
            }
        }

        [Fact]
        public void AlarmsPollWithoutASessionIsRefusedAndRetried()
        {
            using (var plugin = new Plugin(18161))
            {
                var handler = new Handler();
                EventsManager.Instance.Register(handler);
                EventsManager.Instance.Initialize("no-such-session");
                // 1.5 s gives at least one poll the time to be refused; Empty confirms that a
                // refused poll delivers nothing.
                Plugin.PumpFor(1500);
                Assert.Empty(handler.Alarms);

                // Once the session exists the retried poll delivers the alarm, to a handler registered once.
                EventsManager.Instance.Register(handler);
                // Adding the session on the server side is the only change here, so the next
                // retried poll succeeds with no new Initialize.
                plugin.Server.Sessions["no-such-session"] = "admin";
                Plugin.Pump(() => handler.Alarms.Count > 0, 15);
                // Single shows that the second Register of the same handler did not lead to a
                // second delivery.
                Assert.Single(handler.Alarms);
            }
        }

        private class Handler : IEventHandler
        {
            public readonly System.Collections.Concurrent.ConcurrentBag<Alarm> Alarms = new System.Collections.Concurrent.ConcurrentBag<Alarm>();

            public void HandleNewAlarm(Alarm alarm)
            {
                Alarms.Add(alarm);
            }
        }
    }
}
