// Stand-in for the recorder SDK's database requester with a Task API (ValnebexDotNet): a database of the
// data file, its transmitters and their devices.
using System;
using System.Linq;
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
				SiteIdentity[] txs = m_Database.Elements("transmitter").Select(t => new SiteIdentity(
					RecorderData.SiteType(t), RecorderData.SiteID(t), (string)t.Attribute("name"))).ToArray();
				return new DataReply<SiteIdentity[]>(MqsResult.Success, txs);
			});
		}

		/// <summary>The devices of one transmitter; context is the caller's own index, handed back unused.</summary>
		public Task<DataReply<DeviceIdentity[]>> GetListOfDbDevices(MqsSiteAddress transmitter, uint context)
		{
			return Task.Run(() =>
			{
				XElement tx = m_Database == null ? null : m_Database.Elements("transmitter")
					.FirstOrDefault(t => RecorderData.IsSite(t, transmitter.siteType, transmitter.siteID));
				if (tx == null)
					return new DataReply<DeviceIdentity[]>(MqsResult.Failure, null);
				DeviceIdentity[] devices = tx.Elements("device").Select(d => new DeviceIdentity(
					new MqsDeviceAddress((uint)d.Attribute("id"), RecorderData.DeviceType(d), transmitter.siteType, transmitter.siteID),
					(string)d.Attribute("name"))).ToArray();
				return new DataReply<DeviceIdentity[]>(MqsResult.Success, devices);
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
