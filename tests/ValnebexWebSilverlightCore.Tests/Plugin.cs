// What the browser's Silverlight plug-in does for the tests: serves the web-server stand-in in-process,
// sets the xap's address, creates 004's App, raises Startup and pumps the dispatcher on the test thread.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Valnebex.Web.Silverlight.Client;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Actions;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.Events;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Services.Ack;
using Valnebex.Web.Silverlight.Core.Streams;
using ValnebexWebServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValnebexWebSilverlightCore.Tests
{
	internal sealed class Plugin : IDisposable
	{
		public readonly WebServer Server;
		public readonly App App;
		public readonly int Port;

		public Plugin(int port)
		{
			Port = port;
			Dispatcher.DoEvents();
			Server = new WebServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "webserver-data.xml"));
			Server.Start();
			Application.PluginHost.Source = new Uri("http://127.0.0.1:" + port + "/ClientBin/VNWeb.Client.xap");
			App = new App();
			App.RaiseStartup(null);
			ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel = new LoginViewModel();
		}

		public static Dispatcher Dispatcher
		{
			get { return Deployment.Current.Dispatcher; }
		}

		public static void Pump(Func<bool> until, int seconds = 20)
		{
			Assert.True(Dispatcher.Run(until, TimeSpan.FromSeconds(seconds)), "timed out");
		}

		public static void PumpFor(int milliseconds)
		{
			Dispatcher.Run(() => false, TimeSpan.FromMilliseconds(milliseconds));
		}

		public static MasterViewModel Current
		{
			get { return ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel; }
		}

		/// <summary>An element with an EventTrigger on the event that runs the action, as XAML declares it.</summary>
		public static T Trigger<T>(T element, string eventName, TriggerAction action) where T : DependencyObject
		{
			var trigger = new EventTrigger { EventName = eventName };
			trigger.Actions.Add(action);
			Interaction.GetTriggers(element).Add(trigger);
			return element;
		}

		/// <summary>The login view as its template builds it: the user types into the boxes bound to the view
		/// model and clicks the button whose trigger pushes the boxes' text and runs DoLoginAction.</summary>
		public static LoginViewModel LogIn(string user, string password, bool remember = false, bool automatically = false)
		{
			var login = Current as LoginViewModel ?? new LoginViewModel();
			ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel = login;
			login.RememberCredentials = remember;
			login.LoginAutomatically = automatically;
			var view = new Grid { DataContext = login };
			var userName = new TextBox { Name = "_userName" };
			var passwordBox = new PasswordBox { Name = "_password" };
			var button = new Button();
			view.Children.Add(userName);
			view.Children.Add(passwordBox);
			view.Children.Add(button);
			userName.SetBinding(TextBox.TextProperty, new Binding("User") { Mode = BindingMode.TwoWay });
			passwordBox.SetBinding(PasswordBox.PasswordProperty, new Binding("Password") { Mode = BindingMode.TwoWay });
			var trigger = new EventTrigger { EventName = "Click" };
			trigger.Actions.Add(new UpdateBindingSourceAction { ElementName = "_userName" });
			trigger.Actions.Add(new UpdateBindingSourceAction { ElementName = "_password" });
			trigger.Actions.Add(new DoLoginAction());
			Interaction.GetTriggers(button).Add(trigger);
			userName.Text = user;
			passwordBox.Password = password;
			button.RaiseClick();
			Pump(() => !login.TryingLoggin);
			return login;
		}

		public void Dispose()
		{
			// As LogoutAction does, so that no thread of this session goes on against the next test's server.
			EventsManager.Destroy();
			StreamsManager.Destroy();
			StreamsAckManagementService.Destroy();
			PumpFor(100);
			Server.Dispose();
		}
	}
}
