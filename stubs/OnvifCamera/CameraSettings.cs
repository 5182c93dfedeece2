// Stand-in for an ONVIF camera: its settings (users, profiles, event sources), read from
// camera-settings.xml.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace OnvifCamera
{
	public class CameraSettings
	{
		public string Hostname = "onvif-camera";
		public bool AllowAnonymous;
		public bool ReplySecurityHeader;
		public int ClockOffset;
		public Dictionary<string, string> Users = new Dictionary<string, string>();
		public List<KeyValuePair<string, string>> Profiles = new List<KeyValuePair<string, string>>();
		public List<EventSource> Events = new List<EventSource>();

		public class EventSource
		{
			public string Topic, Source, SourceValue, Data, Value;
		}

		public static CameraSettings Load(string file)
		{
			XElement root = XDocument.Load(file).Root;
			var s = new CameraSettings
			{
				Hostname = (string)root.Attribute("hostname") ?? "onvif-camera",
				AllowAnonymous = (bool?)root.Attribute("anonymous") ?? false,
				ReplySecurityHeader = (bool?)root.Attribute("replySecurityHeader") ?? false,
				ClockOffset = (int?)root.Attribute("clockOffset") ?? 0,
			};
			foreach (XElement u in root.Elements("User"))
				s.Users[(string)u.Attribute("name")] = (string)u.Attribute("password");
			s.Profiles = root.Elements("Profile")
				.Select(p => new KeyValuePair<string, string>((string)p.Attribute("token"), (string)p.Attribute("name"))).ToList();
			s.Events = root.Elements("Event").Select(e => new EventSource
			{
				Topic = (string)e.Attribute("topic"), Source = (string)e.Attribute("source"),
				SourceValue = (string)e.Attribute("sourceValue"), Data = (string)e.Attribute("data"), Value = (string)e.Attribute("value"),
			}).ToList();
			return s;
		}
	}
}
