// Stand-in for the recorder SDK's recorder connection with a Task API (ValnebexDotNet). Initialize reads the
// data file (RecorderData) that every requester built on this recorder answers from.
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace ValnebexDotNet
{
	public class CvnRecorderRequester : IDisposable
	{
		public delegate void PingEventHandler(IntPtr sessionID, UInt32 pingValue);
		public delegate void UserNotifyEventHandler(MqsUserNotification notification);

		/// <summary>Keep-alive: raised every PingInterval from a worker thread; answer with DoPong.</summary>
		public event PingEventHandler PingEvent;
		public event UserNotifyEventHandler UserNotifyEvent;

		const int PingInterval = 5000;

		internal RecorderData Data { get; private set; }
		internal string UserName { get; set; }

		Timer m_PingTimer;
		uint m_PingValue;
		readonly IntPtr m_SessionID = new IntPtr(1);

		public Task<MqsResult> Initialize(string appName, string appVersion, string workingFolder, IPAddress nucleusIP)
		{
			return Task.Run(() =>
			{
				RecorderData data = RecorderData.Load();
				if (data == null)
					return MqsResult.Failure;
				// 0.0.0.0 means the local nucleus; another address must be the nucleus itself.
				if (nucleusIP != null && !nucleusIP.Equals(IPAddress.Any) && !nucleusIP.Equals(data.NucleusIP))
					return MqsResult.Failure;
				Data = data;
				m_PingTimer = new Timer(OnPingTimer, null, PingInterval, PingInterval);
				return MqsResult.Success;
			});
		}

		void OnPingTimer(object state)
		{
			PingEventHandler handler = PingEvent;
			if (handler != null)
				handler(m_SessionID, ++m_PingValue);
		}

		/// <summary>The stand-in's session doesn't time out, so a pong changes nothing.</summary>
		public void DoPong(IntPtr sessionID, UInt32 pingValue)
		{
		}

		public MqsNucleusInfo GetNucleusInfo()
		{
			return Data == null ? null : new MqsNucleusInfo(Data.NucleusIP);
		}

		public MqsMySiteInfo GetMySiteInfo()
		{
			return Data == null ? null : Data.MySite;
		}

		internal void Notify(MqsUserNotification notification)
		{
			UserNotifyEventHandler handler = UserNotifyEvent;
			if (handler != null)
				handler(notification);
		}

		public Task<MqsResult> Terminate()
		{
			return Task.Run(() =>
			{
				if (Data == null)
					return MqsResult.Failure;
				StopPing();
				Data = null;
				UserName = null;
				return MqsResult.Success;
			});
		}

		void StopPing()
		{
			if (m_PingTimer != null)
			{
				m_PingTimer.Dispose();
				m_PingTimer = null;
			}
		}

		public void Dispose()
		{
			StopPing();
		}
	}
}
