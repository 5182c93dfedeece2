// Stand-in for the recorder SDK's network requester (ValnebexDotNet): login against the data file's users.
using System;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace ValnebexDotNet
{
	public class CvnNetRequester : IDisposable
	{
		readonly CvnRecorderRequester m_Recorder;

		public CvnNetRequester(CvnRecorderRequester recorder)
		{
			m_Recorder = recorder;
		}

		public Task<DataReply<MqsAuthorizationInfo>> Login(string user, string password)
		{
			return Task.Run(() =>
			{
				RecorderData data = m_Recorder.Data;
				if (data == null)
					return new DataReply<MqsAuthorizationInfo>(MqsResult.Failure, null);
				XElement u;
				MqsResult result = data.CheckLogin(user, password, out u);
				if (result != MqsResult.Success)
					return new DataReply<MqsAuthorizationInfo>(result, null);
				m_Recorder.UserName = user;
				return new DataReply<MqsAuthorizationInfo>(MqsResult.Success, new MqsAuthorizationInfo(user));
			});
		}

		public void Dispose()
		{
		}
	}
}
