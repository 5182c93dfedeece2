// Stand-in for the maker's ValnebexNet.ManagedUtil debug stream: a named output for debug and log lines.
// Lines go to System.Diagnostics.Trace, prefixed by the stream's name.
using System;
using System.Diagnostics;

namespace ValnebexNet.ManagedUtil
{
	public class MQS_DebugStream : IDisposable
	{
		private string m_sName;
		private bool m_bInitialized;

		/// <summary>Opens the stream. sPrefix, when given, is put before the name in every line.</summary>
		public bool Initialize(string sPrefix, string sName)
		{
			m_sName = string.IsNullOrEmpty(sPrefix) ? sName : sPrefix + "." + sName;
			m_bInitialized = true;
			return true;
		}

		public void Terminate()
		{
			m_bInitialized = false;
		}

		/// <summary>Writes one text; nothing is written before Initialize or after Terminate.</summary>
		public void Write(string sSource, string sText)
		{
			if (!m_bInitialized)
				return;
			Trace.Write(string.Format("[{0}] {1:HH:mm:ss.fff} {2}: {3}", m_sName, DateTime.Now, sSource, sText));
		}

		public void Dispose()
		{
			Terminate();
		}
	}
}
