// Stand-in for the recorder SDK's database requester with a Task API (ValnebexDotNet): a database of the
// data file, its transmitters and their devices.
using System;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace ValnebexDotNet
{
	public class CvnDatabaseRequester : IDisposable
	{
		readonly CvnRecorderRequester m_Recorder;
		XElement m_Database;

		public CvnDatabaseRequester(CvnRecorderRequester recorder)
		{
			m_Recorder = recorder;
		}

		public Task<MqsResult> Activate(DatabaseDescriptor database)
		{
			return Task.Run(() =>
			{
				RecorderData data = m_Recorder.Data;
				if (data == null || m_Recorder.UserName == null)
					return MqsResult.Failure;
				if (!RecorderData.IsSite(data.Site, database.siteAddress.siteType, database.siteAddress.siteID))
					return MqsResult.Failure;
				m_Database = data.FindDatabase(database.dbInformation.name);
				return m_Database == null ? MqsResult.Failure : MqsResult.Success;
			});
		}

		public Task<DataReply<SiteIdentity[]>> GetListOfDbTxs()
		{
			return Task.Run(() =>
			{
				if (m_Database == null)
					return new DataReply<SiteIdentity[]>(MqsResult.Failure, null);
				return new DataReply<SiteIdentity[]>(MqsResult.Success, RecorderData.Transmitters(m_Database));
			});
		}

		/// <summary>The devices of one transmitter; context is the caller's own index, handed back unused.</summary>
		public Task<DataReply<DeviceIdentity[]>> GetListOfDbDevices(MqsSiteAddress transmitter, uint context)
		{
			return Task.Run(() =>
			{
				DeviceIdentity[] devices = m_Database == null ? null : RecorderData.Devices(m_Database, transmitter.siteType, transmitter.siteID);
				return new DataReply<DeviceIdentity[]>(devices == null ? MqsResult.Failure : MqsResult.Success, devices);
			});
		}

		public Task<MqsResult> Deactivate()
		{
			return Task.Run(() =>
			{
				if (m_Database == null)
					return MqsResult.Failure;
				m_Database = null;
				return MqsResult.Success;
			});
		}

		public void Dispose()
		{
			m_Database = null;
		}
	}
}
