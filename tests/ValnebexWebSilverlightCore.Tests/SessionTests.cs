/*
 * Drives the client against the in-process web server through Plugin, covering start-up layout,
 * reporting of an unhandled error to the page, login with a right and a wrong password, logout,
 * automatic login from remembered credentials, and reading a reply with a leading line break. Each
 * test that needs the server starts its own Plugin on its own port inside a using block, so the
 * session and its background threads end before the next test. Tests run one at a time, as
 * Plugin's assembly attribute requires.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Client;
using Valnebex.Web.Silverlight.Core.Actions;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Localization;
using Valnebex.Web.Silverlight.Core.Services;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;
using Xunit;

namespace ValnebexWebSilverlightCore.Tests
{
	public class SessionTests
	{
		[Fact]
		public void HostStart_ShowsMainPage_AndFitsTheHostElementToTheBrowser()
		{
			// The page size and the host element are prepared before Plugin raises Startup, since
			// the assertions check what start-up does to them.
			HtmlPage.Document.DocumentElement.SetProperty("clientWidth", 1280);
			HtmlPage.Document.DocumentElement.SetProperty("clientHeight", 800);
			HtmlElement host = HtmlPage.Document.GetElementById("silverlightControlHostObject");
			// The page outlives single tests, so the host element is reused if an earlier run
			// already created it.
			if (host == null)
			{
				host = HtmlPage.Document.CreateElement("object");
				host.Id = "silverlightControlHostObject";
				HtmlPage.Document.Body.AppendChild(host);
			}
			// Starting at 640 means that seeing "100%" later can only come from start-up changing
			// it.
			host.SetAttribute("width", "640");

			using (var plugin = new Plugin(18100))
			{
				// Plugin sets the xap address to port 18100 under /ClientBin, and the base URL
				// kept is its scheme, host and port with a trailing slash.
				Assert.Equal("http://127.0.0.1:18100/", SourceHost.BasicUrl);
				Assert.IsType<MainPage>(plugin.App.RootVisual);
				// The resize may come on a later dispatcher turn, so the test pumps for up to 5
				// seconds instead of checking at once.
				Plugin.Pump(() => host.GetAttribute("width") == "100%", 5);
				Assert.Equal("100%", host.GetAttribute("height"));
			}
		}

		[Fact]
		public void UnhandledError_IsHandled_AndReportedToThePage()
		{
			using (var plugin = new Plugin(18104))
			{
				int before = HtmlPage.Window.EvaluatedScripts.Count;
				// Throwing from a queued dispatcher callback, not the test thread, sends the error
				// down the application's unhandled-error path; the script expected later has the
				// message's double quotes turned into single quotes.
				Plugin.Dispatcher.BeginInvoke(() => { throw new System.InvalidOperationException("broken \"tile\""); });
				Plugin.Pump(() => HtmlPage.Window.EvaluatedScripts.Count > before, 5);
				string script = HtmlPage.Window.EvaluatedScripts.Last();
				Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application broken 'tile'", script);
			}
		}

		[Fact]
		public void Login_RightPassword_OpensTheMainViewWithSites_AndLogoutGoesBackToLogin()
		{
			using (var plugin = new Plugin(18101))
			{
				Plugin.LogIn("admin", "admin");
				var main = Assert.IsType<MainViewModel>(Plugin.Current);
				Assert.True(plugin.Server.Sessions.ContainsKey(main.SessionValnebexId));
				Assert.Equal("admin", main.LoggedInUserName);
				Plugin.Pump(() => main.LiveRoot[0].LiveTreeSites.Count == 2);
				Assert.Equal(new[] { "Kollector_1", "Transmitter_1" }, main.LiveRoot[0].LiveTreeSites.Select(s => s.Name));

				// LogoutAction runs from a button's Click trigger, the way XAML wires it.
				Plugin.Trigger(new Button(), "Click", new LogoutAction()).RaiseClick();
				Plugin.Pump(() => Plugin.Current is LoginViewModel);
				Assert.True(((LoginViewModel)Plugin.Current).WasAlreadyLoggedIn);
				// Logout has to end the server's session, leaving none open.
				Assert.Empty(plugin.Server.Sessions);
			}
		}

		[Fact]
		public void Login_WrongPassword_ShowsTheErrorText()
		{
			using (var plugin = new Plugin(18102))
			{
				LoginViewModel login = Plugin.LogIn("admin", "wrong");
				Assert.Same(login, Plugin.Current);
				Assert.True(login.IsLoginFailed);
				// The shown text must match the localized error string the test looks up.
				Assert.Equal(LocalizationManager.Instance.LoadErrorString(4), login.LoginError);
				// A failed login must not open a session on the server.
				Assert.Empty(plugin.Server.Sessions);
			}
		}

		[Fact]
		public void RememberedCredentials_LogInAutomatically_WithTheNewSession()
		{
			using (var plugin = new Plugin(18103))
			{
				Plugin.LogIn("admin", "admin", remember: true, automatically: true);
				// the password is kept out of the page's cookies, which the server and the page's scripts see
				Assert.Null(CookiesManager.GetCookie(LoginViewModel.PasswordCookieName));
				Plugin.Trigger(new Button(), "Click", new LogoutAction()).RaiseClick();
				Plugin.Pump(() => Plugin.Current is LoginViewModel);

				// The page is opened again: the login view's Loaded trigger reads the cookies.
				var login = new LoginViewModel();
				Valnebex.Web.Silverlight.Core.Data.ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel = login;
				// Raising Loaded stands for the login view opening again: the credentials saved by
				// the first login fill User and both flags, and the automatic login then swaps in
				// a MainViewModel.
				Plugin.Trigger(new Grid(), "Loaded", new LoadLoginCredentialsAction()).RaiseLoaded();
				Assert.Equal("admin", login.User);
				Assert.True(login.RememberCredentials && login.LoginAutomatically);
				Plugin.Pump(() => Plugin.Current is MainViewModel);
				string session = ((MainViewModel)Plugin.Current).SessionValnebexId;
				Assert.True(plugin.Server.Sessions.ContainsKey(session));

				// The remembered credentials are cleared from cookies and isolated storage, so
				// later tests do not log in automatically.
				CookiesManager.DeleteCookie(LoginViewModel.UserNameCookieName);
				CookiesManager.DeleteCookie(LoginViewModel.PasswordCookieName);
				CookiesManager.DeleteCookie(LoginViewModel.AutoLoginCookieName);
				System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings.Remove(LoginViewModel.PasswordCookieName);
				System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings.Save();
				Assert.Null(CookiesManager.GetCookie(LoginViewModel.UserNameCookieName));
			}
		}

		[Fact]
		public void AReplyThatStartsWithALineBreak_IsRead()
		{
			// The CRLF before the XML declaration is the case under test, and both overloads of
			// GetResponseFromWebResponse have to read past it.
			string xml = "\r\n<?xml version=\"1.0\" encoding=\"utf-8\"?><Response><Header><Result>0</Result><Description>ok</Description></Header></Response>";
			Assert.Equal("ok", ResponseHelper.GetResponseFromWebResponse(new Reply(xml)).Header.Description);
			Assert.Equal("ok", ResponseHelper.GetResponseFromWebResponse(new Reply(xml), typeof(Response)).Header.Description);
		}

		/// <summary>
		/// A minimal WebResponse that hands back the given text as UTF-8, with a new stream on each
		/// call.
		/// </summary>
		private sealed class Reply : WebResponse
		{
			private readonly string m_Text;

			public Reply(string text)
			{
				m_Text = text;
			}

			public override Stream GetResponseStream()
			{
				return new MemoryStream(Encoding.UTF8.GetBytes(m_Text));
			}
		}
	}
}
