// Stand-in for an ONVIF camera: device, media and event services over SOAP 1.2 / HTTP on
// 127.0.0.1. Requests are dispatched on the first element of the SOAP body. Every operation but
// GetSystemDateAndTime needs HTTP Basic, HTTP Digest or a WS-Security UsernameToken (password
// digest) of a user in the settings, unless the settings allow anonymous requests; wrong ones are
// refused (401, or 400 with a SOAP fault). Subscribe makes the camera post Notify messages to the
// consumer address; pull-point subscriptions queue them for PullMessages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

namespace OnvifCamera
{
	public class Camera : IDisposable
	{
		public const int DefaultPort = 8088;

		const string SoapNs = "http://www.w3.org/2003/05/soap-envelope";
		const string WsseNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
		const string WsuNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
		const string Namespaces = " xmlns:s=\"" + SoapNs + "\" xmlns:tt=\"http://www.onvif.org/ver10/schema\""
			+ " xmlns:tds=\"http://www.onvif.org/ver10/device/wsdl\" xmlns:trt=\"http://www.onvif.org/ver10/media/wsdl\""
			+ " xmlns:tev=\"http://www.onvif.org/ver10/events/wsdl\" xmlns:wsnt=\"http://docs.oasis-open.org/wsn/b-2\""
			+ " xmlns:wsa=\"http://www.w3.org/2005/08/addressing\" xmlns:wstop=\"http://docs.oasis-open.org/wsn/t-1\""
			+ " xmlns:tns1=\"http://www.onvif.org/ver10/topics\" xmlns:ter=\"http://www.onvif.org/ver10/error\""
			+ " xmlns:wsse=\"" + WsseNs + "\" xmlns:wsu=\"" + WsuNs + "\"";
		const string NotifyAction = "http://docs.oasis-open.org/wsn/bw-2/NotificationConsumer/Notify";
		const string Realm = "onvif-camera";

		readonly HttpListener _listener = new HttpListener();
		readonly int _port;
		readonly HashSet<string> _nonces = new HashSet<string>();
		readonly Dictionary<int, Subscription> _subscriptions = new Dictionary<int, Subscription>();
		int _lastSubscription;

		public CameraSettings Settings { get; private set; }
		public Action<string> Log = s => { };

		class Subscription
		{
			public int Id;
			public string Consumer; // null for a pull point
			public DateTime Termination;
			public readonly Queue<string> Messages = new Queue<string>();
		}

		class Refused : Exception
		{
			public readonly int Status;
			public readonly string Subcode;
			public Refused(int status, string subcode, string reason) : base(reason) { Status = status; Subcode = subcode; }
		}

		public Camera(int port, CameraSettings settings)
		{
			_port = port;
			Settings = settings;
			_listener.Prefixes.Add("http://127.0.0.1:" + port + "/onvif/");
		}

		string Base { get { return "http://127.0.0.1:" + _port + "/onvif/"; } }
		public string DeviceServiceUri { get { return Base + "device_service"; } }

		public void Start()
		{
			_listener.Start();
			new Thread(() =>
			{
				while (_listener.IsListening)
				{
					HttpListenerContext ctx;
					try { ctx = _listener.GetContext(); }
					catch (Exception) { return; }
					ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			if (_listener.IsListening)
				_listener.Stop();
			_listener.Close();
		}

		void Handle(HttpListenerContext ctx)
		{
			string op = "?";
			int status = 200;
			string header = "", body;
			try
			{
				var doc = new XmlDocument();
				using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
					doc.LoadXml(reader.ReadToEnd());
				var ns = new XmlNamespaceManager(doc.NameTable);
				ns.AddNamespace("s", SoapNs);
				ns.AddNamespace("wsse", WsseNs);
				ns.AddNamespace("wsu", WsuNs);
				XmlElement request = doc.SelectSingleNode("/s:Envelope/s:Body/*", ns) as XmlElement;
				if (request == null)
					throw new Refused(400, "ter:InvalidArgVal", "No SOAP 1.2 body");
				op = request.LocalName;
				if (op != "GetSystemDateAndTime")
					Authorize(ctx.Request, doc.SelectSingleNode("/s:Envelope/s:Header/wsse:Security/wsse:UsernameToken", ns) as XmlElement);
				body = Dispatch(ctx.Request.Url.AbsolutePath, op, request);
				if (Settings.ReplySecurityHeader)
					header = "<wsse:Security s:mustUnderstand=\"1\"><wsu:Timestamp><wsu:Created>" + Now() + "</wsu:Created></wsu:Timestamp></wsse:Security>";
			}
			catch (Refused r)
			{
				status = r.Status;
				Log(string.Format("{0}: {1} {2}", op, status, r.Message));
				body = "<s:Fault><s:Code><s:Value>s:Sender</s:Value><s:Subcode><s:Value>" + r.Subcode + "</s:Value></s:Subcode></s:Code>"
					+ "<s:Reason><s:Text xml:lang=\"en\">" + SecurityElement(r.Message) + "</s:Text></s:Reason></s:Fault>";
				if (status == 401)
				{
					string nonce = Guid.NewGuid().ToString("N");
					lock (_nonces) _nonces.Add(nonce);
					ctx.Response.AddHeader("WWW-Authenticate", "Digest realm=\"" + Realm + "\", qop=\"auth\", nonce=\"" + nonce + "\", algorithm=MD5");
				}
			}
			catch (XmlException e)
			{
				status = 400;
				body = "<s:Fault><s:Code><s:Value>s:Sender</s:Value></s:Code><s:Reason><s:Text xml:lang=\"en\">" + SecurityElement(e.Message) + "</s:Text></s:Reason></s:Fault>";
			}
			Reply(ctx.Response, status, Envelope(header, body));
		}

		static string SecurityElement(string s) { return System.Security.SecurityElement.Escape(s); }
		/// <summary>The camera's own clock: UTC plus the settings' clock offset.</summary>
		DateTime Clock() { return DateTime.UtcNow.AddSeconds(Settings.ClockOffset); }
		string Now() { return XmlConvert.ToString(Clock(), "yyyy-MM-ddTHH:mm:ssZ"); }
		static string Time(DateTime t) { return XmlConvert.ToString(t.ToUniversalTime(), "yyyy-MM-ddTHH:mm:ssZ"); }
		static string Envelope(string header, string body)
		{
			return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><s:Envelope" + Namespaces + "><s:Header>" + header + "</s:Header><s:Body>" + body + "</s:Body></s:Envelope>";
		}

		static void Reply(HttpListenerResponse response, int status, string xml)
		{
			byte[] bytes = new UTF8Encoding(false).GetBytes(xml);
			response.StatusCode = status;
			response.ContentType = "application/soap+xml; charset=utf-8";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		#region authentication

		void Authorize(HttpListenerRequest http, XmlElement usernameToken)
		{
			if (usernameToken != null)
			{
				CheckUsernameToken(usernameToken);
				return;
			}
			string auth = http.Headers["Authorization"];
			if (auth == null)
			{
				if (Settings.AllowAnonymous)
					return;
				throw new Refused(401, "ter:NotAuthorized", "Credentials needed");
			}
			if (auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
			{
				string[] up = Encoding.ASCII.GetString(Convert.FromBase64String(auth.Substring(6).Trim())).Split(new[] { ':' }, 2);
				if (up.Length == 2 && Password(up[0]) == up[1])
					return;
				throw new Refused(401, "ter:NotAuthorized", "Wrong Basic credentials of '" + up[0] + "'");
			}
			if (auth.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase))
			{
				CheckDigest(http.HttpMethod, auth.Substring(7));
				return;
			}
			throw new Refused(401, "ter:NotAuthorized", "Unknown authorization scheme");
		}

		string Password(string user)
		{
			string psw;
			return user != null && Settings.Users.TryGetValue(user, out psw) ? psw : null;
		}

		void CheckDigest(string method, string parameters)
		{
			var p = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(parameters, "(\\w+)\\s*=\\s*(?:\"([^\"]*)\"|([^,\\s]*))"))
				p[m.Groups[1].Value] = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
			string user, nonce, uri, response;
			p.TryGetValue("username", out user);
			p.TryGetValue("nonce", out nonce);
			p.TryGetValue("uri", out uri);
			p.TryGetValue("response", out response);
			string psw = Password(user);
			bool known;
			lock (_nonces) known = nonce != null && _nonces.Contains(nonce);
			if (psw == null || !known)
				throw new Refused(401, "ter:NotAuthorized", "Wrong Digest credentials of '" + user + "'");
			string ha1 = Md5(user + ":" + Realm + ":" + psw), ha2 = Md5(method + ":" + uri);
			string qop, nc, cnonce;
			string expected = p.TryGetValue("qop", out qop) && p.TryGetValue("nc", out nc) && p.TryGetValue("cnonce", out cnonce)
				? Md5(ha1 + ":" + nonce + ":" + nc + ":" + cnonce + ":" + qop + ":" + ha2)
				: Md5(ha1 + ":" + nonce + ":" + ha2);
			if (!string.Equals(expected, response, StringComparison.OrdinalIgnoreCase))
				throw new Refused(401, "ter:NotAuthorized", "Wrong Digest credentials of '" + user + "'");
		}

		static string Md5(string s)
		{
			using (var md5 = MD5.Create())
				return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
		}

		void CheckUsernameToken(XmlElement token)
		{
			string user = Child(token, WsseNs, "Username");
			string psw = Password(user);
			var pswElement = token.GetElementsByTagName("Password", WsseNs).OfType<XmlElement>().FirstOrDefault();
			string given = pswElement == null ? null : pswElement.InnerText.Trim();
			string created = Child(token, WsuNs, "Created");
			bool ok;
			if (psw == null || given == null)
				ok = false;
			else if (pswElement.GetAttribute("Type").EndsWith("#PasswordDigest"))
			{
				byte[] nonce = Convert.FromBase64String(Child(token, WsseNs, "Nonce") ?? "");
				byte[] rest = Encoding.UTF8.GetBytes((created ?? "") + psw);
				using (var sha1 = SHA1.Create())
					ok = Convert.ToBase64String(sha1.ComputeHash(nonce.Concat(rest).ToArray())) == given;
			}
			else
				ok = psw == given;
			if (!ok)
				throw new Refused(400, "ter:NotAuthorized", "Wrong UsernameToken of '" + user + "'");
			// The token must be fresh by the camera's clock.
			if (created != null && Math.Abs((XmlConvert.ToDateTime(created, XmlDateTimeSerializationMode.Utc) - Clock()).TotalMinutes) > 5)
				throw new Refused(400, "ter:NotAuthorized", "UsernameToken of '" + user + "' is not fresh: " + created);
		}

		static string Child(XmlElement e, string ns, string name)
		{
			XmlNode n = e.GetElementsByTagName(name, ns).Item(0);
			return n == null ? null : n.InnerText.Trim();
		}

		#endregion

		#region operations

		string Dispatch(string path, string op, XmlElement request)
		{
			if (path.StartsWith("/onvif/subscription/"))
			{
				int id;
				Subscription sub;
				lock (_subscriptions)
				{
					if (!int.TryParse(path.Substring("/onvif/subscription/".Length), out id) || !_subscriptions.TryGetValue(id, out sub)
						|| sub.Termination < Clock())
					{
						_subscriptions.Remove(id);
						throw new Refused(400, "wsrf-rw:ResourceUnknownFault", "No subscription " + path);
					}
				}
				return SubscriptionOperation(sub, op, request);
			}
			switch (op)
			{
				case "GetSystemDateAndTime":
					DateTime now = Clock();
					return "<tds:GetSystemDateAndTimeResponse><tds:SystemDateAndTime><tt:DateTimeType>Manual</tt:DateTimeType><tt:DaylightSavings>false</tt:DaylightSavings>"
						+ "<tt:UTCDateTime><tt:Time><tt:Hour>" + now.Hour + "</tt:Hour><tt:Minute>" + now.Minute + "</tt:Minute><tt:Second>" + now.Second + "</tt:Second></tt:Time>"
						+ "<tt:Date><tt:Year>" + now.Year + "</tt:Year><tt:Month>" + now.Month + "</tt:Month><tt:Day>" + now.Day + "</tt:Day></tt:Date></tt:UTCDateTime>"
						+ "</tds:SystemDateAndTime></tds:GetSystemDateAndTimeResponse>";
				case "GetHostname":
					return "<tds:GetHostnameResponse><tds:HostnameInformation><tt:FromDHCP>false</tt:FromDHCP><tt:Name>"
						+ SecurityElement(Settings.Hostname) + "</tt:Name></tds:HostnameInformation></tds:GetHostnameResponse>";
				case "GetCapabilities":
					var categories = request.ChildNodes.OfType<XmlElement>().Select(c => c.InnerText.Trim()).ToList();
					Func<string, bool> wanted = c => categories.Count == 0 || categories.Contains("All") || categories.Contains(c);
					return "<tds:GetCapabilitiesResponse><tds:Capabilities>"
						+ (wanted("Device") ? "<tt:Device><tt:XAddr>" + Base + "device_service</tt:XAddr></tt:Device>" : "")
						+ (wanted("Events") ? "<tt:Events><tt:XAddr>" + Base + "event_service</tt:XAddr><tt:WSSubscriptionPolicySupport>false</tt:WSSubscriptionPolicySupport>"
							+ "<tt:WSPullPointSupport>true</tt:WSPullPointSupport><tt:WSPausableSubscriptionManagerInterfaceSupport>false</tt:WSPausableSubscriptionManagerInterfaceSupport></tt:Events>" : "")
						+ (wanted("Media") ? "<tt:Media><tt:XAddr>" + Base + "media_service</tt:XAddr></tt:Media>" : "")
						+ "</tds:Capabilities></tds:GetCapabilitiesResponse>";
				case "GetProfiles":
					return "<trt:GetProfilesResponse>" + string.Concat(Settings.Profiles.Select(p =>
						"<trt:Profiles token=\"" + SecurityElement(p.Key) + "\" fixed=\"true\"><tt:Name>" + SecurityElement(p.Value) + "</tt:Name></trt:Profiles>"))
						+ "</trt:GetProfilesResponse>";
				case "GetEventProperties":
					return "<tev:GetEventPropertiesResponse><tev:TopicNamespaceLocation>http://www.onvif.org/onvif/ver10/topics/topicns.xml</tev:TopicNamespaceLocation>"
						+ "<wsnt:FixedTopicSet>true</wsnt:FixedTopicSet><wstop:TopicSet>" + string.Concat(Settings.Events.Select(TopicSetEntry)) + "</wstop:TopicSet>"
						+ "<wsnt:TopicExpressionDialect>http://www.onvif.org/ver10/tev/topicExpression/ConcreteSet</wsnt:TopicExpressionDialect>"
						+ "<wsnt:TopicExpressionDialect>http://docs.oasis-open.org/wsn/t-1/TopicExpression/Concrete</wsnt:TopicExpressionDialect>"
						+ "<tev:MessageContentFilterDialect>http://www.onvif.org/ver10/tev/messageContentFilter/ItemFilter</tev:MessageContentFilterDialect>"
						+ "<tev:MessageContentSchemaLocation>http://www.onvif.org/onvif/ver10/schema/onvif.xsd</tev:MessageContentSchemaLocation>"
						+ "</tev:GetEventPropertiesResponse>";
				case "CreatePullPointSubscription":
				case "Subscribe":
					return CreateSubscription(op, request);
			}
			// Any other operation is refused with ActionNotSupported, GetServices and GetStreamUri
			// among them, both of which an ONVIF device offers, so a client gets no stream address
			// from this camera.
			throw new Refused(400, "ter:ActionNotSupported", "Unknown operation " + op + " at " + path);
		}

		static string TopicSetEntry(CameraSettings.EventSource e)
		{
			string[] parts = e.Topic.Split('/');
			string xml = "<" + parts.Last() + " wstop:topic=\"true\"><tt:MessageDescription IsProperty=\"true\"><tt:Source><tt:SimpleItemDescription Name=\""
				+ e.Source + "\" Type=\"tt:ReferenceToken\"/></tt:Source><tt:Data><tt:SimpleItemDescription Name=\"" + e.Data
				+ "\" Type=\"xs:boolean\"/></tt:Data></tt:MessageDescription></" + parts.Last() + ">";
			for (int i = parts.Length - 2; i >= 0; i--)
				xml = "<" + parts[i] + ">" + xml + "</" + parts[i] + ">";
			return xml;
		}

		string CreateSubscription(string op, XmlElement request)
		{
			var sub = new Subscription();
			if (op == "Subscribe")
			{
				XmlNode address = request.GetElementsByTagName("Address", "http://www.w3.org/2005/08/addressing").Item(0);
				if (address == null)
					throw new Refused(400, "wsnt:SubscribeCreationFailedFault", "No ConsumerReference");
				sub.Consumer = address.InnerText.Trim();
			}
			// Any Filter in a Subscribe or CreatePullPointSubscription request is ignored, so each
			// subscription gets every event property in the settings, where an ONVIF device
			// delivers only the topics that the filter names.
			XmlNode initial = request.ChildNodes.OfType<XmlElement>().FirstOrDefault(c => c.LocalName == "InitialTerminationTime");
			DateTime now = Clock();
			sub.Termination = Termination(initial == null ? null : initial.InnerText, now);
			lock (_subscriptions)
			{
				sub.Id = ++_lastSubscription;
				_subscriptions[sub.Id] = sub;
			}
			string reference = "<wsa:Address>" + Base + "subscription/" + sub.Id + "</wsa:Address>";
			Synchronize(sub);
			Log(string.Format("{0}: subscription {1} until {2} for {3}", op, sub.Id, Time(sub.Termination), sub.Consumer ?? "pull point"));
			if (op == "Subscribe")
				return "<wsnt:SubscribeResponse><wsnt:SubscriptionReference>" + reference + "</wsnt:SubscriptionReference><wsnt:CurrentTime>" + Time(now)
					+ "</wsnt:CurrentTime><wsnt:TerminationTime>" + Time(sub.Termination) + "</wsnt:TerminationTime></wsnt:SubscribeResponse>";
			return "<tev:CreatePullPointSubscriptionResponse><tev:SubscriptionReference>" + reference + "</tev:SubscriptionReference><wsnt:CurrentTime>" + Time(now)
				+ "</wsnt:CurrentTime><wsnt:TerminationTime>" + Time(sub.Termination) + "</wsnt:TerminationTime></tev:CreatePullPointSubscriptionResponse>";
		}

		static DateTime Termination(string value, DateTime now)
		{
			value = (value ?? "").Trim();
			if (value.Length == 0)
				return now.AddMinutes(1);
			if (value.StartsWith("P") || value.StartsWith("-P"))
				return now + XmlConvert.ToTimeSpan(value);
			return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Utc);
		}

		string SubscriptionOperation(Subscription sub, string op, XmlElement request)
		{
			DateTime now = Clock();
			switch (op)
			{
				case "Renew":
					XmlNode term = request.ChildNodes.OfType<XmlElement>().FirstOrDefault(c => c.LocalName == "TerminationTime");
					sub.Termination = Termination(term == null ? null : term.InnerText, now);
					Log(string.Format("Renew: subscription {0} until {1}", sub.Id, Time(sub.Termination)));
					return "<wsnt:RenewResponse><wsnt:TerminationTime>" + Time(sub.Termination) + "</wsnt:TerminationTime><wsnt:CurrentTime>" + Time(now)
						+ "</wsnt:CurrentTime></wsnt:RenewResponse>";
				case "Unsubscribe":
					lock (_subscriptions) _subscriptions.Remove(sub.Id);
					Log("Unsubscribe: subscription " + sub.Id);
					return "<wsnt:UnsubscribeResponse/>";
				case "SetSynchronizationPoint":
					Synchronize(sub);
					return "<tev:SetSynchronizationPointResponse/>";
				case "PullMessages":
					if (sub.Consumer != null)
						break;
					int limit = int.Parse(request.ChildNodes.OfType<XmlElement>().First(c => c.LocalName == "MessageLimit").InnerText);
					TimeSpan timeout = XmlConvert.ToTimeSpan(request.ChildNodes.OfType<XmlElement>().First(c => c.LocalName == "Timeout").InnerText);
					DateTime until = now + timeout;
					var messages = new List<string>();
					lock (sub.Messages)
					{
						while (sub.Messages.Count == 0 && Clock() < until)
							Monitor.Wait(sub.Messages, until - Clock());
						while (sub.Messages.Count > 0 && messages.Count < limit)
							messages.Add(sub.Messages.Dequeue());
					}
					sub.Termination = Clock() + timeout > sub.Termination ? Clock() + timeout : sub.Termination;
					return "<tev:PullMessagesResponse><tev:CurrentTime>" + Now() + "</tev:CurrentTime><tev:TerminationTime>" + Time(sub.Termination)
						+ "</tev:TerminationTime>" + string.Concat(messages) + "</tev:PullMessagesResponse>";
			}
			throw new Refused(400, "ter:ActionNotSupported", "Unknown operation " + op + " at subscription " + sub.Id);
		}

		/// <summary>
		/// Sends the current state of every event property: queued for a pull point, posted to the
		/// consumer of a base subscription.
		/// </summary>
		void Synchronize(Subscription sub)
		{
			string time = Now();
			// Only Initialized messages with the values from the settings are ever made: when a
			// subscription starts and on SetSynchronizationPoint. An ONVIF camera also sends
			// Changed messages whenever a property's state changes.
			var messages = Settings.Events.Select(e => "<wsnt:NotificationMessage><wsnt:SubscriptionReference><wsa:Address>" + Base + "subscription/" + sub.Id
				+ "</wsa:Address></wsnt:SubscriptionReference><wsnt:Topic Dialect=\"http://www.onvif.org/ver10/tev/topicExpression/ConcreteSet\">" + e.Topic
				+ "</wsnt:Topic><wsnt:ProducerReference><wsa:Address>" + Base + "event_service</wsa:Address></wsnt:ProducerReference>"
				+ "<wsnt:Message><tt:Message UtcTime=\"" + time + "\" PropertyOperation=\"Initialized\"><tt:Source><tt:SimpleItem Name=\"" + e.Source
				+ "\" Value=\"" + e.SourceValue + "\"/></tt:Source><tt:Data><tt:SimpleItem Name=\"" + e.Data + "\" Value=\"" + e.Value
				+ "\"/></tt:Data></tt:Message></wsnt:Message></wsnt:NotificationMessage>").ToList();
			if (sub.Consumer == null)
			{
				lock (sub.Messages)
				{
					messages.ForEach(sub.Messages.Enqueue);
					Monitor.PulseAll(sub.Messages);
				}
				return;
			}
			string consumer = sub.Consumer;
			ThreadPool.QueueUserWorkItem(_ =>
			{
				Thread.Sleep(300); // after the reply of the request that asked for it
				string header = "<wsa:Action s:mustUnderstand=\"1\">" + NotifyAction + "</wsa:Action><wsa:MessageID>urn:uuid:" + Guid.NewGuid()
					+ "</wsa:MessageID><wsa:To s:mustUnderstand=\"1\">" + SecurityElement(consumer) + "</wsa:To>";
				byte[] bytes = new UTF8Encoding(false).GetBytes(Envelope(header, "<wsnt:Notify>" + string.Concat(messages) + "</wsnt:Notify>"));
				try
				{
					var post = (HttpWebRequest)WebRequest.Create(consumer);
					post.Method = "POST";
					post.ContentType = "application/soap+xml; charset=utf-8; action=\"" + NotifyAction + "\"";
					post.KeepAlive = false;
					post.Timeout = 10000;
					using (Stream s = post.GetRequestStream())
						s.Write(bytes, 0, bytes.Length);
					using (var response = (HttpWebResponse)post.GetResponse())
						Log(string.Format("Notify ({0} messages) to {1}: {2}", messages.Count, consumer, (int)response.StatusCode));
				}
				catch (WebException e)
				{
					Log(string.Format("Notify to {0} failed: {1}", consumer, e.Message));
				}
			});
		}

		#endregion
	}
}
