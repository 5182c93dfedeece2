// Stand-in for Silverlight's System.Windows.Browser: the hosting HTML page kept in memory - the document's
// cookies (with the browser's set/expire rules), its elements with their properties and attributes, and
// the browser's name. Scripts given to Eval are recorded, not run (there is no script engine).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace System.Windows.Browser
{
	public class ScriptObject
	{
		private readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		public object GetProperty(string name)
		{
			object value;
			return m_Properties.TryGetValue(name, out value) ? value : null;
		}

		public void SetProperty(string name, object value)
		{
			m_Properties[name] = value;
		}
	}

	public class HtmlObject : ScriptObject
	{
	}

	public sealed class HtmlElement : HtmlObject
	{
		private readonly Dictionary<string, string> m_Attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly List<HtmlElement> m_Children = new List<HtmlElement>();

		internal HtmlElement(string tagName)
		{
			TagName = tagName;
		}

		public string TagName { get; }

		public string Id
		{
			get { return GetAttribute("id"); }
			set { SetAttribute("id", value); }
		}

		public HtmlElement Parent { get; private set; }

		public void AppendChild(HtmlElement element)
		{
			element.Parent = this;
			m_Children.Add(element);
		}

		public string GetAttribute(string name)
		{
			string value;
			return m_Attributes.TryGetValue(name, out value) ? value : null;
		}

		public void SetAttribute(string name, string value)
		{
			m_Attributes[name] = value;
		}

		internal HtmlElement Find(string id)
		{
			if (Id == id)
				return this;
			foreach (HtmlElement child in m_Children)
			{
				HtmlElement found = child.Find(id);
				if (found != null)
					return found;
			}
			return null;
		}
	}

	public sealed class HtmlDocument : HtmlObject
	{
		private readonly List<KeyValuePair<string, string>> m_Cookies = new List<KeyValuePair<string, string>>();

		internal HtmlDocument()
		{
			DocumentElement = new HtmlElement("html");
			Body = new HtmlElement("body");
			DocumentElement.AppendChild(Body);
		}

		public HtmlElement DocumentElement { get; }
		public HtmlElement Body { get; }

		public HtmlElement CreateElement(string tagName)
		{
			return new HtmlElement(tagName);
		}

		public HtmlElement GetElementById(string id)
		{
			return DocumentElement.Find(id);
		}

		/// <summary>Reading gives "name=value; name=value"; writing one "name=value[; expires=...][; path=...]"
		/// adds or replaces that cookie, or removes it when the expiry date has passed.</summary>
		public string Cookies
		{
			get
			{
				lock (m_Cookies)
					return string.Join("; ", m_Cookies.Select(c => c.Key + "=" + c.Value));
			}
			set
			{
				string[] parts = value.Split(';');
				int eq = parts[0].IndexOf('=');
				string name = (eq < 0 ? parts[0] : parts[0].Substring(0, eq)).Trim();
				string cookieValue = eq < 0 ? string.Empty : parts[0].Substring(eq + 1).Trim();
				bool expired = false;
				foreach (string part in parts.Skip(1))
				{
					int attrEq = part.IndexOf('=');
					if (attrEq < 0 || !part.Substring(0, attrEq).Trim().Equals("expires", StringComparison.OrdinalIgnoreCase))
						continue;
					DateTime expires;
					if (DateTime.TryParse(part.Substring(attrEq + 1).Trim(), CultureInfo.InvariantCulture,
						DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out expires))
						expired = expires <= DateTime.UtcNow;
				}
				lock (m_Cookies)
				{
					m_Cookies.RemoveAll(c => c.Key == name);
					if (!expired)
						m_Cookies.Add(new KeyValuePair<string, string>(name, cookieValue));
				}
			}
		}
	}

	public sealed class HtmlWindow : HtmlObject
	{
		/// <summary>Stand-in only: the scripts given to Eval, in order.</summary>
		public IList<string> EvaluatedScripts { get; } = new List<string>();

		public object Eval(string code)
		{
			lock (EvaluatedScripts)
				EvaluatedScripts.Add(code);
			return null;
		}
	}

	public sealed class BrowserInformation
	{
		internal BrowserInformation() { }

		/// <summary>The browser's product name; the host may set it (e.g. "Safari").</summary>
		public string ProductName { get; set; } = "Mozilla";
	}

	public static class HtmlPage
	{
		public static HtmlWindow Window { get; } = new HtmlWindow();
		public static HtmlDocument Document { get; } = new HtmlDocument();
		public static BrowserInformation BrowserInformation { get; } = new BrowserInformation();
		public static bool IsEnabled { get { return true; } }

		private static readonly Dictionary<string, object> s_ScriptableObjects = new Dictionary<string, object>();

		/// <summary>Makes the object callable from the page's script under the key; its type must be
		/// marked ScriptableType, as the plug-in requires.</summary>
		public static void RegisterScriptableObject(string scriptKey, object instance)
		{
			if (instance == null || !instance.GetType().IsDefined(typeof(ScriptableTypeAttribute), false))
				throw new ArgumentException("The object has no scriptable members", "instance");
			lock (s_ScriptableObjects)
				s_ScriptableObjects[scriptKey] = instance;
		}

		/// <summary>Stand-in only: what the page's script reaches as the plug-in's content, by key.</summary>
		public static object GetScriptableObject(string scriptKey)
		{
			object instance;
			lock (s_ScriptableObjects)
				return s_ScriptableObjects.TryGetValue(scriptKey, out instance) ? instance : null;
		}
	}
}
