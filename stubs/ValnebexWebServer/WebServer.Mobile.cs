// Stand-in for the product's web server, its mobile API (query-string requests with a session
// cookie) that the server test tool (008) speaks: login, logout, ack, the site, device, group
// and playback-site lists, the macros of the data file, stop-all-streams. The streams,
// stop-stream and the alarms poll are in WebServer.Streams.cs.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ValnebexWebServer
{
	public partial class WebServer
	{
		private const string MobileCookie = "session";

		/// <summary>Running macros: "site uri|macro name".</summary>
		private readonly ConcurrentDictionary<string, bool> m_RunningMacros = new ConcurrentDictionary<string, bool>();

		partial void AddMobileRoutes()
		{
			On("GET", "login", MobileLogin);
			On("GET", "logout", (ctx, m) => { if (MobileSession(ctx) is string id) { Sessions.TryRemove(id, out _); Reply(ctx, 0, "OK", 0, null); } });
			On("GET", "ack", (ctx, m) => { if (MobileSession(ctx) != null) Reply(ctx, 0, "OK", 0, null); });
			On("GET", "list-sites", (ctx, m) => MobileList(ctx, SitesList()));
			On("GET", "list-devices", (ctx, m) => MobileList(ctx, Devices(SiteDevicesOf(ctx.Request.QueryString["siteuri"]))));
			On("GET", "list-groups", (ctx, m) => MobileList(ctx, GroupsList()));
			On("GET", "list-group-devices", (ctx, m) => MobileList(ctx, Devices(GroupDevicesOf(ctx.Request.QueryString["groupuri"]))));
			On("GET", "list-playback-sites", (ctx, m) => MobileList(ctx, PlaybackSitesList()));
			On("GET", "list-macros", ListMacros);
			On("GET", "start-macro", (ctx, m) => RunMacros(ctx, true));
			On("GET", "stop-macro", (ctx, m) => RunMacros(ctx, false));
			On("GET", "stop-all-streams", StopAllStreams);
		}

		/// <summary>login?type=&amp;username=&amp;password=: checked against the data file's users; a new
		/// session id in the session cookie, or Unauthorized.</summary>
		private void MobileLogin(HttpListenerContext ctx, Match match)
		{
			string user = ctx.Request.QueryString["username"];
			string password = PasswordOf(user);
			if (password == null || password != (ctx.Request.QueryString["password"] ?? ""))
			{
				Reply(ctx, ResultUnauthorized, "Unauthorized", 0, null);
				return;
			}
			string id = Guid.NewGuid().ToString("N");
			Sessions[id] = user;
			ctx.Response.Headers.Add("Set-Cookie", MobileCookie + "=" + id + "; path=/");
			Reply(ctx, 0, "OK", 0, new XElement("Data", new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"),
				new XAttribute(XName.Get("type", "http://www.w3.org/2001/XMLSchema-instance"), "LoginResponseData"), new XElement("User", user)));
		}

		/// <summary>The session id of the request's session cookie; null, having answered Unauthorized, when
		/// it carries no session of this server.</summary>
		private string MobileSession(HttpListenerContext ctx)
		{
			string cookies = ctx.Request.Headers["Cookie"] ?? "";
			foreach (string cookie in cookies.Split(';'))
			{
				string[] pair = cookie.Trim().Split(new[] { '=' }, 2);
				if (pair.Length == 2 && pair[0] == MobileCookie && Sessions.ContainsKey(pair[1]))
					return pair[1];
			}
			Reply(ctx, ResultUnauthorized, "Unauthorized", 0, null);
			return null;
		}

		/// <summary>Replies the list in a Data element to a request of a session; the list of an
		/// unknown site or group is null: not found.</summary>
		private void MobileList(HttpListenerContext ctx, XElement list)
		{
			if (MobileSession(ctx) == null)
				return;
			if (list == null)
				Reply(ctx, ResultNotFound, "Not found", 0, null);
			else
				Reply(ctx, 0, "OK", 0, new XElement("Data", list));
		}

		private static XElement Devices(System.Collections.Generic.IEnumerable<XElement> devices)
		{
			return devices == null ? null : new XElement("Devices", devices);
		}

		/// <summary>list-macros?siteuri=: the macros of the site (of all sites when empty), each
		/// with whether it runs.</summary>
		private void ListMacros(HttpListenerContext ctx, Match match)
		{
			if (MobileSession(ctx) == null)
				return;
			var macros = new XElement("Macros", FindMacros(ctx.Request.QueryString["siteuri"], null).Select(macro =>
				new XElement("Macro", macro.Attributes(), new XAttribute("Running", m_RunningMacros.ContainsKey(MacroKey(macro))))));
			Reply(ctx, 0, "OK", 0, new XElement("Data", macros));
		}

		/// <summary>start-macro / stop-macro?siteuri=&amp;macroname=: an empty site stands for every
		/// site; on stop an empty name for every macro. Not found when no macro matches.</summary>
		private void RunMacros(HttpListenerContext ctx, bool start)
		{
			if (MobileSession(ctx) == null)
				return;
			string name = ctx.Request.QueryString["macroname"] ?? "";
			XElement[] macros = FindMacros(ctx.Request.QueryString["siteuri"], name == "" && !start ? null : name).ToArray();
			if (macros.Length == 0)
			{
				Reply(ctx, ResultNotFound, "Macro not found", 0, null);
				return;
			}
			foreach (XElement macro in macros)
			{
				if (start)
					m_RunningMacros[MacroKey(macro)] = true;
				else
					m_RunningMacros.TryRemove(MacroKey(macro), out _);
			}
			Reply(ctx, 0, "OK", macros.Length, null);
		}

		private System.Collections.Generic.IEnumerable<XElement> FindMacros(string siteUri, string name)
		{
			return (Data.Element("Macros")?.Elements("Macro") ?? Enumerable.Empty<XElement>()).Where(macro =>
				(string.IsNullOrEmpty(siteUri) || (string)macro.Attribute("SiteUri") == siteUri) &&
				(name == null || (string)macro.Attribute("Name") == name));
		}

		private static string MacroKey(XElement macro)
		{
			return (string)macro.Attribute("SiteUri") + "|" + (string)macro.Attribute("Name");
		}

		/// <summary>Stops every running stream; the header's context is how many.</summary>
		private void StopAllStreams(HttpListenerContext ctx, Match match)
		{
			if (MobileSession(ctx) == null)
				return;
			int count = 0;
			foreach (RunningStream stream in Streams.Values)
			{
				stream.Stopped = true;
				count++;
			}
			Reply(ctx, 0, "OK", count, null);
		}
	}
}
