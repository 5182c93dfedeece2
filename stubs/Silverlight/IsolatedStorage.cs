// Stand-in for Silverlight's IsolatedStorageSettings: the application's own key/value settings, kept in one
// file of its isolated store (outside Silverlight, this assembly's user store), read on first use and written
// back by Save. Unlike cookies they stay on this machine and are neither sent to the server nor seen by the page.
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace System.IO.IsolatedStorage
{
	public sealed class IsolatedStorageSettings
	{
		private const string FileName = "__LocalSettings";

		private static readonly object s_Lock = new object();
		private static IsolatedStorageSettings s_ApplicationSettings;

		private readonly Dictionary<string, object> m_Settings = new Dictionary<string, object>();

		private IsolatedStorageSettings()
		{
			using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
			{
				if (store.FileExists(FileName))
				{
					using (Stream stream = store.OpenFile(FileName, FileMode.Open, FileAccess.Read))
						m_Settings = (Dictionary<string, object>)new DataContractSerializer(m_Settings.GetType()).ReadObject(stream);
				}
			}
		}

		public static IsolatedStorageSettings ApplicationSettings
		{
			get
			{
				lock (s_Lock)
					return s_ApplicationSettings ?? (s_ApplicationSettings = new IsolatedStorageSettings());
			}
		}

		public object this[string key]
		{
			set { lock (m_Settings) m_Settings[key] = value; }
		}

		public bool TryGetValue<T>(string key, out T value)
		{
			object stored;
			lock (m_Settings)
			{
				if (m_Settings.TryGetValue(key, out stored) && stored is T)
				{
					value = (T)stored;
					return true;
				}
			}
			value = default(T);
			return false;
		}

		public bool Remove(string key)
		{
			lock (m_Settings)
				return m_Settings.Remove(key);
		}

		public void Save()
		{
			using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
			using (Stream stream = store.CreateFile(FileName))
			{
				lock (m_Settings)
					new DataContractSerializer(m_Settings.GetType()).WriteObject(stream, m_Settings);
			}
		}
	}
}
