// Stand-in for the recorder SDK's recorder connection with asynchronous requests (ValnebexDotNet), as
// 001_ArchivePlayer uses it. RequestInitialize reads the data file (RecorderData) that every object built on
// this recorder answers from; RequestLogin checks a user of it. Replies: see ReplyPoster.
using System;
using System.Threading;
using System.Xml.Linq;

namespace ValnebexDotNet
{
	public class CvnRecorder2 : IDisposable
	{
		private readonly bool m_bOnCallerContext;

		internal RecorderData Data { get; private set; }
		internal XElement User { get; private set; }

		/// <summary>bOnCallerContext: replies come on the calling thread's context, else on the thread pool.</summary>
		public CvnRecorder2(bool bOnCallerContext)
		{
			m_bOnCallerContext = bOnCallerContext;
		}

		internal bool OnCallerContext
		{
			get { return m_bOnCallerContext; }
		}

		/// <summary>The reply is Success once the data file is read, Failure when it is missing or unreadable.</summary>
		public bool RequestInitialize(ReplyCbk<MqsResult> callback)
		{
			if (Data != null)
				return false;
			SynchronizationContext context = ReplyPoster.Capture(m_bOnCallerContext);
			ReplyPoster.Post(context, () =>
			{
				Data = RecorderData.Load();
				callback(Data != null ? MqsResult.Success : MqsResult.Failure);
			});
			return true;
		}

		public bool RequestLogin(string sUserName, string sPassword, ReplyCbk<DataReply<MqsAuthorizationInfo>> callback)
		{
			RecorderData data = Data;
			if (data == null)
				return false;
			SynchronizationContext context = ReplyPoster.Capture(m_bOnCallerContext);
			ReplyPoster.Post(context, () =>
			{
				XElement user;
				MqsResult eResult = data.CheckLogin(sUserName, sPassword, out user);
				if (eResult == MqsResult.Success)
					User = user;
				callback(new DataReply<MqsAuthorizationInfo>(eResult, eResult == MqsResult.Success ? new MqsAuthorizationInfo(sUserName) : null));
			});
			return true;
		}

		/// <summary>The own site; null before initialization.</summary>
		public MqsMySiteInfo GetMySiteInfo()
		{
			return Data == null ? null : Data.MySite;
		}

		/// <summary>Refused when the recorder was never initialized.</summary>
		public bool RequestTerminate(ReplyCbk<MqsResult> callback)
		{
			if (Data == null)
				return false;
			SynchronizationContext context = ReplyPoster.Capture(m_bOnCallerContext);
			ReplyPoster.Post(context, () =>
			{
				Data = null;
				User = null;
				callback(MqsResult.Success);
			});
			return true;
		}

		/// <summary>Whether the logged-in user may view archives (users with viewArchive="false" may not).</summary>
		internal bool MayViewArchive
		{
			get { return User != null && (bool?)User.Attribute("viewArchive") != false; }
		}

		public void Dispose()
		{
			Data = null;
			User = null;
		}
	}
}
