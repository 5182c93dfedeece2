/*
 * Ends the server session by sending a DELETE to the session URL, then raises LogoutCompleted with
 * a null sender when the reply callback runs.
 */
#region Using Directives

using System;
using System.Net;
using System.Windows.Threading;
using Valnebex.Web.Silverlight.Core.Services.Servers;
using Valnebex.Web.Silverlight.Core.Utilities.HTTP;

#endregion

namespace Valnebex.Web.Silverlight.Core.Services.Logout
{
	public class LogoutCompletedEventArgs : EventArgs
	{
	}

	/// <summary>
	/// This class handles the logout action with the server
	/// </summary>
	public class LogoutService
	{
		#region Public Events

		public static event EventHandler<LogoutCompletedEventArgs> LogoutCompleted;

		#endregion

		#region Logout

		internal static void TryLogout()
		{
			var url = string.Format("{0}session", SourceHost.BasicUrl);
            HttpUtil.RequestGetWebResponse(url, HttpUtil.DELETE, null, new HttpUtil.HttpCallback(OnReplyLogout), null);
		}

		/// <summary>
		/// The reply is not inspected, so the event is raised whatever the server answered. It is
		/// raised on the callback's thread, not sent to the UI thread.
		/// </summary>
		static void OnReplyLogout(WebResponse response, object state)
		{
			RaiseLogoutCompleted();
		}

		private static void RaiseLogoutCompleted()
		{
			// Copying the delegate to a local before the null check stops a handler removed in
			// between from causing a null call.
			var logout = LogoutCompleted;
			if (logout != null) logout(null, new LogoutCompletedEventArgs());
		}
		#endregion
	}
}
