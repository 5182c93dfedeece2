// Stand-in for the product's web server: the listener, the routing table and the data file.
// The API of each client lives in a partial file of its own, which adds its routes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace ValnebexWebServer
{
	public partial class WebServer : IDisposable
	{
		public const int DefaultPort = 8087;

		private readonly HttpListener m_Listener = new HttpListener();
		private readonly List<Route> m_Routes = new List<Route>();

		/// <summary>The data file: users, sites, devices, groups, playback sites, masking, ...</summary>
		public XElement Data { get; }

		/// <summary>Session id -> user name.</summary>
		public ConcurrentDictionary<string, string> Sessions { get; } = new ConcurrentDictionary<string, string>();

		public string Prefix { get; }

		public WebServer(int port, string dataFile)
		{
			Data = XElement.Load(dataFile);
			Prefix = "http://127.0.0.1:" + port + "/";
			m_Listener.Prefixes.Add(Prefix);
			AddSessionRoutes();
			AddStreamRoutes();
			AddMobileRoutes();
		}

		partial void AddSessionRoutes();
		partial void AddStreamRoutes();
		partial void AddMobileRoutes();

		private delegate void Handler(HttpListenerContext ctx, Match match);

		private class Route
		{
			public string Method;
			public Regex Path;
			public Handler Handle;
		}

		/// <summary>Adds a route; path is a regex over the URL path without its leading '/'.
		/// The method is the HTTP method or the X-HTTP-Method-Override header's value.</summary>
		private void On(string method, string path, Handler handle)
		{
			m_Routes.Add(new Route { Method = method, Path = new Regex("^" + path + "$", RegexOptions.IgnoreCase), Handle = handle });
		}

		public void Start()
		{
			m_Listener.Start();
			new Thread(Listen) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			try { m_Listener.Close(); } catch (ObjectDisposedException) { }
		}

		private void Listen()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = m_Listener.GetContext(); }
				catch (HttpListenerException) { return; }
				catch (ObjectDisposedException) { return; }
				new Thread(() => Serve(ctx)) { IsBackground = true }.Start();
			}
		}

		private void Serve(HttpListenerContext ctx)
		{
			try
			{
				string method = ctx.Request.Headers["X-HTTP-Method-Override"] ?? ctx.Request.HttpMethod;
				string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath.TrimStart('/'));
				foreach (Route route in m_Routes)
				{
					Match match = route.Path.Match(path);
					if (match.Success && string.Equals(route.Method, method, StringComparison.OrdinalIgnoreCase))
					{
						route.Handle(ctx, match);
						return;
					}
				}
				ctx.Response.StatusCode = 404;
			}
			catch (Exception ex)
			{
				Console.WriteLine("Web server stand-in: " + ex.Message);
				try { ctx.Response.StatusCode = 500; } catch (InvalidOperationException) { }
			}
			finally
			{
				try { ctx.Response.Close(); } catch (Exception) { }
			}
		}

		/// <summary>The form body (k=v&amp;k=v) and the query string together.</summary>
		protected static Dictionary<string, string> Fields(HttpListenerRequest request)
		{
			var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string key in request.QueryString.AllKeys.Where(k => k != null))
				fields[key] = request.QueryString[key];
			if (request.HasEntityBody)
			{
				string body;
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0)
						fields[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
				}
			}
			return fields;
		}

		/// <summary>The password of a user of the data file, or null for an unknown user.</summary>
		public string PasswordOf(string user)
		{
			return Data.Element("Users")?.Elements("User").FirstOrDefault(u => (string)u.Attribute("Name") == user)?.Attribute("Password")?.Value;
		}

		/// <summary>Writes the XML reply the clients parse: a header, then the data (may be null).</summary>
		protected static void Reply(HttpListenerContext ctx, int result, string description, long context, XElement data)
		{
			var response = new XElement("Response",
				new XElement("Header",
					new XElement("Result", result),
					new XElement("Description", description),
					new XElement("Context", context)),
				data);
			byte[] bytes = Encoding.UTF8.GetBytes(response.ToString(SaveOptions.DisableFormatting));
			ctx.Response.ContentType = "text/xml; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}
	}
}
