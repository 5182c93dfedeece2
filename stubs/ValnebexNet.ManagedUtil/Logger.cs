// Stand-in for the maker's ValnebexNet.ManagedUtil logger: writes leveled lines to a debug entity or stream.
using System.Diagnostics;

namespace ValnebexNet.ManagedUtil
{
	public class Logger
	{
		public void Error(string sText, MQS_DebugEntity entity) { Write(entity, "ERROR", sText); }
		public void Error(string sText, MQS_DebugStream stream) { if (stream != null) stream.Write("ERROR", sText); }
		public void ErrorInfo(string sText, MQS_DebugEntity entity) { Write(entity, "INFO", sText); }
		public void Warning(string sText, MQS_DebugEntity entity) { Write(entity, "WARNING", sText); }
		public void RepeatedInfo(string sText, MQS_DebugEntity entity) { Write(entity, "REPEATED", sText); }

		/// <summary>Without an entity the line goes to the trace listeners directly.</summary>
		public void RepeatedInfo(string sText) { Trace.Write("REPEATED " + sText); }

		private static void Write(MQS_DebugEntity entity, string sLevel, string sText)
		{
			if (entity != null)
				entity.Write(sLevel + " " + sText);
		}
	}
}
