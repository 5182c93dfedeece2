/*
 * Writes timestamped, level-tagged lines to debug output, and also to a stream once
 * SetStreamForLogs has set one. Info messages are dropped because the display flag is fixed to
 * false. Repeated-info messages are written only for types registered beforehand through
 * RegisterRepeatedInfoObject. All levels funnel into one Log method that formats and flushes each
 * line.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

#endregion

namespace Valnebex.Web.Silverlight.Core.Services.Logs
{
	public class LogService
	{
		private enum LogType
		{
			Error = 0,
			ErrorInfo = 1,
			Warning = 2,
            RepeatedInfo = 3,
            Info = 4,
		};

		#region Members

		/// <summary>
		/// Null until SetStreamForLogs runs, so until then Log writes only to debug output.
		/// </summary>
		private static StreamWriter _logsStreamWriter = null;
		/// <summary>
		/// Holds each registered type once, since registration skips types already present.
		/// </summary>
		private static List<Type> _repeatedInfoList = new List<Type>();
		private static readonly bool _bDisplayInfo = false;
		#endregion

		#region Static Methods

		public static void RegisterRepeatedInfoObject(Type type)
		{
			if (!_repeatedInfoList.Contains(type))
				_repeatedInfoList.Add(type);
		}
		#endregion

		#region Static Log Methods

		public static void LogError(string sLogMessage)
		{
			Log(LogType.Error, sLogMessage);
		}

		public static void LogErrorInfo(string sLogMessage)
		{
			Log(LogType.ErrorInfo, sLogMessage);
		}

		public static void LogWarning(string sLogMessage)
		{
			Log(LogType.Warning, sLogMessage);
		}

		public static void LogInfo(string sLogMessage)
		{
            // _bDisplayInfo is readonly and initialised to false, so Info lines are never written.
            if(_bDisplayInfo)
			    Log(LogType.Info, sLogMessage);
		}

		public static void LogRepeatedInfo(string sLogMessage, Type type)
		{
			if (_repeatedInfoList.Contains(type))
				Log(LogType.RepeatedInfo, sLogMessage);
		}
		#endregion

		#region Public Methods

		public static void SetStreamForLogs(Stream s)
		{
			_logsStreamWriter = new StreamWriter(s);
		}
		#endregion

		#region Log Methods
		private static void Log(LogType type, string sLogMessage)
		{
			// The line is the timestamp with milliseconds, then a tag such as (E), then the
			// message, separated by single spaces.
			string sLogLine = string.Format("{0} {1} {2}",
						DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
						LogTypeToString(type),
						sLogMessage);

			Debug.WriteLine(sLogLine);
			if (_logsStreamWriter != null)
			{
				_logsStreamWriter.WriteLine(sLogLine);
				// Flushing after every line keeps the stream up to date even if the writer is
				// never closed.
				_logsStreamWriter.Flush();
			}
		}

		private static string LogTypeToString(LogType type)
		{
			switch (type)
			{
				case LogType.Error:
					return "(E)";
				case LogType.ErrorInfo:
					return "(EI)";
				case LogType.Info:
					return "(I)";
				case LogType.Warning:
					return "(W)";
                case LogType.RepeatedInfo:
                    return "(RI)";
				default:
					return "";
			}
		}
		#endregion
	}

}
