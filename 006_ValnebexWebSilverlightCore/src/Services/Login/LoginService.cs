#region Using Directives

using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Windows.Browser;
using System.Windows.Threading;
using Valnebex.Web.Silverlight.Core.Services.Servers;
using Valnebex.Web.Silverlight.Core.Utilities.HTTP;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;

#endregion

namespace Valnebex.Web.Silverlight.Core.Services.Login
{
	public class LoginFailedEventArgs : EventArgs
	{
		#region Public Members

		public int ErrorCode { get; set; }

		#endregion
	}

	/// <summary>
	/// This static class handles the login action with the server
	/// </summary>
	public static class LoginService
	{
		#region Public Events

		public static event EventHandler<LoginFailedEventArgs> LoginFailed;
		public static event EventHandler<LoginSucceedEventArgs> LoginSucceed;

		#endregion

		#region Login

		internal static void TryLogin(string user, string password)
		{
			// Default the url to an empty string.
			var url = string.Empty;

			// this is just a copy of the headers to request.Headers
			var headersCopy = new Dictionary<string, string>();

			// The user is using safari, so just create a reg url with
			// the login info in the query string.
			if (HtmlPage.BrowserInformation.ProductName == "Safari")
			{
				// Safari gets the credentials in the query string. Both are escaped, and a null
				// user or password is sent as empty.
				url = string.Format("{0}session?type=webclient&username={1}&password={2}",
				  SourceHost.BasicUrl, Uri.EscapeDataString(user ?? string.Empty), Uri.EscapeDataString(password ?? string.Empty));
			}
			else
			{
				// For all browsers other than safari, create the reg url without
				// the user login information and use basic auth header. This will
				// allow the plugin on the server to recognize the crediantials as
				// an attempt to open a new session.
				var authBytes = Encoding.UTF8.GetBytes(user + ":" + password);
				var authEncoded = Convert.ToBase64String(authBytes);

				url = string.Format("{0}session?type=webclient", SourceHost.BasicUrl);
				headersCopy["Authorization"] = "Basic " + authEncoded;
			}

			// The session is opened with POST despite the method name. OnReplyLogin handles the
			// reply.
			HttpUtil.RequestGetWebResponse(url, HttpUtil.POST,
                headersCopy, new HttpUtil.HttpCallback(OnReplyLogin), null);
		}

		private static void LoginTestReply(string sReply)
		{
			var response = ResponseHelper.GetResponseFromString(sReply);
			if (response == null || response.Header == null || response.Header.Result != 0)
			{
				Execute.Instance.SendToUiThread(delegate
				{
					RaiseLoginFailedEvent(new LoginFailedEventArgs());
				}, null);
			}
			else
			{
				Execute.Instance.SendToUiThread(delegate
				{
					RaiseLoginSuccessedEvent(new LoginSucceedEventArgs());
				}, null);
			}
		}


		/// <summary>
		/// Both outcomes are raised through SendToUiThread, so handlers run on the UI thread. The
		/// failure event carries the server's result code.
		/// </summary>
		static void OnReplyLogin(WebResponse webResponse, object state)
		{
			var response = ResponseHelper.GetResponseFromWebResponse(webResponse, typeof(GetLoginResponseData)) as GetLoginResponseData;
			if (!ResponseHelper.IsResponseOk(response))
			{
				Execute.Instance.SendToUiThread(delegate
				{
					RaiseLoginFailedEvent(new LoginFailedEventArgs() { ErrorCode = response.Header.Result });
				}, null);
			}
			else
			{
				Execute.Instance.SendToUiThread(delegate
				{
					RaiseLoginSuccessedEvent(new LoginSucceedEventArgs() { SessionValnebexId = response.Data.ValnebexId });
				}, null);
			}
		}

		private static void RaiseLoginFailedEvent(LoginFailedEventArgs e)
		{
			// Copying the delegate first keeps an unsubscribe between the check and the call from
			// leaving a null. The sender is null because the class is static.
			var login = LoginFailed;
			if (login != null) login(null, e);
		}

		private static void RaiseLoginSuccessedEvent(LoginSucceedEventArgs e)
		{
			var login = LoginSucceed;
			if (login != null) login(null, e);
		}

		#endregion
	}

	public sealed class LoginSucceedEventArgs : EventArgs
	{
		#region Public Members

		public string SessionValnebexId { get; set; }

		#endregion
	}
}
