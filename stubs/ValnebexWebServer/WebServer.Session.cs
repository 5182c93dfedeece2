// Stand-in for the product's web server, the web client's (004/006) REST API: the session (login with
// Basic credentials checked against the data file's users, logout, acks), the live tree (sites, a
// site's devices), the groups tree, the playback sites, a camera's masking, and PUT stream/{context}
// for PTZ and playback commands. Every answer is computed from the request and the data file.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ValnebexWebServer
{
	public partial class WebServer
	{
		/// <summary>Result of a request without a valid session or with wrong credentials.</summary>
		public const int ResultUnauthorized = 4;
		/// <summary>Result of a request for a site, group, camera or stream the server does not have.</summary>
		public const int ResultNotFound = 3;

		/// <summary>The PTZ commands received: camera context, command number, param1, param2.</summary>
		public ConcurrentQueue<ulong[]> PtzCommands { get; } = new ConcurrentQueue<ulong[]>();

		/// <summary>Session id -> its last ack: numberofstreams and each stream's context, parsed and pending frames.</summary>
		public ConcurrentDictionary<string, Dictionary<string, string>> Acks { get; } = new ConcurrentDictionary<string, Dictionary<string, string>>();

		private static readonly string[] s_SiteKinds = { "Kollector", "Transmitter", "Workstation" };

		partial void AddSessionRoutes()
		{
			On("POST", "session", Login);
			On("DELETE", "session", (ctx, m) => Session(ctx, Fields(ctx.Request), id => { Sessions.TryRemove(id, out _); Reply(ctx, 0, "OK", 0, null); }));
			On("PUT", "session", (ctx, m) => { var fields = Fields(ctx.Request); Session(ctx, fields, id => { Acks[id] = fields; Reply(ctx, 0, "OK", 0, null); }); });
			On("GET", "sites/playback", (ctx, m) => Session(ctx, Fields(ctx.Request), id => Reply(ctx, 0, "OK", 0, new XElement("Data", PlaybackSitesList()))));
			On("GET", "sites", (ctx, m) => Session(ctx, Fields(ctx.Request), id => Reply(ctx, 0, "OK", 0, new XElement("Data", SitesList()))));
			On("GET", "sites/(.+)/devices", SiteDevices);
			On("GET", "groups", (ctx, m) => Session(ctx, Fields(ctx.Request), id => Reply(ctx, 0, "OK", 0, new XElement("Data", GroupsList()))));
			On("GET", "groups/(.+)/devices", GroupDevices);
			On("GET", "camera/(.+)/masking", Masking);
			On("PUT", @"stream/(\d+)", StreamCommand);
		}

		/// <summary>The live sites of the data file (Sites/Kollector|Transmitter|Workstation).</summary>
		public IEnumerable<XElement> LiveSites()
		{
			return (Data.Element("Sites")?.Elements() ?? Enumerable.Empty<XElement>()).Where(s => s_SiteKinds.Contains(s.Name.LocalName));
		}

		/// <summary>The live sites as a reply lists them: each by its kind, with its Name and Uri.</summary>
		private XElement SitesList()
		{
			return new XElement("Sites", LiveSites().Select(s => new XElement(s.Name, s.Attribute("Name"), s.Attribute("Uri"))));
		}

		/// <summary>A site's devices (SimpleCamera|PtzCamera|Microphone) with their SiteName; null for an unknown site.</summary>
		public IEnumerable<XElement> SiteDevicesOf(string siteUri)
		{
			XElement site = LiveSites().FirstOrDefault(s => (string)s.Attribute("Uri") == siteUri);
			return site?.Elements().Select(d => new XElement(d.Name, d.Attributes(), new XAttribute("SiteName", (string)site.Attribute("Name"))));
		}

		/// <summary>The groups root (Groups, with the cluster's Name).</summary>
		public XElement GroupsRoot()
		{
			return Data.Element("Groups");
		}

		public IEnumerable<XElement> Groups()
		{
			return GroupsRoot()?.Elements("Group") ?? Enumerable.Empty<XElement>();
		}

		/// <summary>The groups as a reply lists them: the cluster with each group's Name and Uri.</summary>
		private XElement GroupsList()
		{
			return new XElement("ClusterCollection", GroupsRoot()?.Attribute("Name"),
				new XElement("Groups", Groups().Select(g => new XElement("Group", g.Attribute("Name"), g.Attribute("Uri")))));
		}

		/// <summary>A group's devices, found by the Uri of each Device reference; null for an unknown group.</summary>
		public IEnumerable<XElement> GroupDevicesOf(string groupUri)
		{
			XElement group = Groups().FirstOrDefault(g => (string)g.Attribute("Uri") == groupUri);
			return group?.Elements("Device").SelectMany(reference => LiveSites().SelectMany(site => SiteDevicesOf((string)site.Attribute("Uri")))
				.Where(d => (string)d.Attribute("Uri") == (string)reference.Attribute("Uri")));
		}

		/// <summary>The playback sites as a reply lists them.</summary>
		private XElement PlaybackSitesList()
		{
			return new XElement("Sites", (Data.Element("PlaybackSites")?.Elements("PlaybackSite") ?? Enumerable.Empty<XElement>())
				.Select(s => new XElement("PlaybackSite", s.Attributes())));
		}

		/// <summary>POST session?type=webclient with Authorization: Basic, or username/password in the query.</summary>
		private void Login(HttpListenerContext ctx, Match match)
		{
			Dictionary<string, string> fields = Fields(ctx.Request);
			string user, password;
			fields.TryGetValue("username", out user);
			fields.TryGetValue("password", out password);
			string authorization = ctx.Request.Headers["Authorization"];
			if (authorization != null && authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
			{
				string credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
				int colon = credentials.IndexOf(':');
				user = colon < 0 ? credentials : credentials.Substring(0, colon);
				password = colon < 0 ? string.Empty : credentials.Substring(colon + 1);
			}
			string expected = user == null ? null : PasswordOf(user);
			if (expected == null || expected != password)
			{
				Reply(ctx, ResultUnauthorized, "Unauthorized", 0, null);
				return;
			}
			byte[] random = new byte[8];
			using (var rng = RandomNumberGenerator.Create())
				rng.GetBytes(random);
			string id = BitConverter.ToUInt64(random, 0).ToString();
			Sessions[id] = user;
			Reply(ctx, 0, "OK", 0, new XElement("Data",
				new XElement("User", user),
				new XElement("ServerTime", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss")),
				new XElement("ValnebexId", id)));
		}

		/// <summary>Runs the handler for a request with a known session (valnebex_id in the query or body),
		/// else answers Unauthorized.</summary>
		private void Session(HttpListenerContext ctx, Dictionary<string, string> fields, Action<string> handle)
		{
			string id;
			if (!fields.TryGetValue("valnebex_id", out id) || id == null || !Sessions.ContainsKey(id))
			{
				Reply(ctx, ResultUnauthorized, "Unauthorized", 0, null);
				return;
			}
			handle(id);
		}

		private static long ContextOf(Dictionary<string, string> fields)
		{
			string text;
			long context;
			return fields.TryGetValue("context", out text) && long.TryParse(text, out context) ? context : 0;
		}

		/// <summary>GET sites/{siteUri}/devices?context=n: the header echoes the context.</summary>
		private void SiteDevices(HttpListenerContext ctx, Match match)
		{
			Dictionary<string, string> fields = Fields(ctx.Request);
			Session(ctx, fields, id =>
			{
				IEnumerable<XElement> devices = SiteDevicesOf(match.Groups[1].Value);
				if (devices == null)
					Reply(ctx, ResultNotFound, "Site not found", ContextOf(fields), null);
				else
					Reply(ctx, 0, "OK", ContextOf(fields), new XElement("Data", new XElement("Devices", devices)));
			});
		}

		private void GroupDevices(HttpListenerContext ctx, Match match)
		{
			Session(ctx, Fields(ctx.Request), id =>
			{
				IEnumerable<XElement> devices = GroupDevicesOf(match.Groups[1].Value);
				if (devices == null)
					Reply(ctx, ResultNotFound, "Group not found", 0, null);
				else
					Reply(ctx, 0, "OK", 0, new XElement("Data", new XElement("Devices", devices)));
			});
		}

		/// <summary>GET camera/{uri}/masking: the data file lists the masked areas as "column,row,width,height"
		/// block rectangles; the reply carries the block map, row-major, most significant bit first.</summary>
		private void Masking(HttpListenerContext ctx, Match match)
		{
			Session(ctx, Fields(ctx.Request), id =>
			{
				string uri = match.Groups[1].Value;
				XElement masking = Data.Element("Masking")?.Elements("Camera").FirstOrDefault(c => (string)c.Attribute("Uri") == uri);
				if (masking == null)
				{
					Reply(ctx, ResultNotFound, "Camera not found", 0, null);
					return;
				}
				int perRow = (int)masking.Attribute("BlocksPerRow");
				int perColumn = (int)masking.Attribute("BlocksPerColumn");
				byte[] map = new byte[(perRow * perColumn + 7) / 8];
				foreach (string area in ((string)masking.Attribute("Areas") ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					int[] r = area.Split(',').Select(int.Parse).ToArray();
					for (int row = r[1]; row < Math.Min(perColumn, r[1] + r[3]); row++)
						for (int column = r[0]; column < Math.Min(perRow, r[0] + r[2]); column++)
						{
							int block = row * perRow + column;
							map[block / 8] |= (byte)(0x80 >> (block % 8));
						}
				}
				Reply(ctx, 0, "OK", 0, new XElement("Data", new XElement("Masking",
					new XAttribute("BlockMapBytes", Convert.ToBase64String(map)),
					new XAttribute("UseMasking", (string)masking.Attribute("UseMasking") ?? "1"),
					new XAttribute("BlocksPerRow", perRow),
					new XAttribute("BlocksPerColumn", perColumn))));
			});
		}

		/// <summary>PUT stream/{context}: ptz-action with param1/param2 goes to the camera (recorded here);
		/// state=Play|Pause goes to the playback stream of that context.</summary>
		private void StreamCommand(HttpListenerContext ctx, Match match)
		{
			Dictionary<string, string> fields = Fields(ctx.Request);
			Session(ctx, fields, id =>
			{
				long context = long.Parse(match.Groups[1].Value);
				string action;
				if (fields.TryGetValue("ptz-action", out action))
				{
					Func<string, ulong> number = key => { string v; ulong n; return fields.TryGetValue(key, out v) && ulong.TryParse(v, out n) ? n : 0; };
					PtzCommands.Enqueue(new[] { (ulong)context, number("ptz-action"), number("param1"), number("param2") });
					Reply(ctx, 0, "OK", context, null);
				}
				else if (ControlStream(context, fields))
					Reply(ctx, 0, "OK", context, null);
				else
					Reply(ctx, ResultNotFound, "Stream not found", context, null);
			});
		}
	}
}
