// Stand-in for the recorder SDK's database object with asynchronous requests (ValnebexDotNet), as
// 001_ArchivePlayer uses it: activate a database of the data file, list its transmitters and their devices.
// The database's assistant (the site that serves its playbacks and settings) is the own site.
using System;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace ValnebexDotNet
{
	public class CvnDatabase : IDisposable
	{
		public delegate void GetListOfDbTxsReplyCallback(MqsResult eResult, SiteIdentity[] aDbTxs);
		public delegate void GetListOfDbDevicesReplyCallback(MqsResult eResult, uint nContext, DeviceIdentity[] aDevices);

		private readonly CvnRecorder2 m_Recorder;
		private readonly bool m_bOnCallerContext;
		private DatabaseDescriptor m_Descriptor;
		private XElement m_Database;
		private MqsMySiteInfo m_Assistant;

		public CvnDatabase(CvnRecorder2 recorder, bool bOnCallerContext)
		{
			m_Recorder = recorder;
			m_bOnCallerContext = bOnCallerContext;
		}

		public void SetDatabaseParameters(DatabaseDescriptor descriptor)
		{
			m_Descriptor = descriptor;
		}

		/// <summary>Null until the database is activated.</summary>
		public IPAddress AssistantSiteIP
		{
			get { return m_Assistant == null ? null : m_Assistant.ipAddress; }
		}

		public MqsSiteType AssistantSiteType
		{
			get { return m_Assistant == null ? null : m_Assistant.siteType; }
		}

		public MqsSiteID AssistantSiteID
		{
			get { return m_Assistant == null ? null : m_Assistant.siteID; }
		}

		public MqsDBInformation DbInformation
		{
			get { return m_Database == null ? null : m_Descriptor.dbInformation; }
		}

		/// <summary>
		/// The reply is Failure for a database the site doesn't hold, NoPermission for an archive when the
		/// logged-in user may not view archives.
		/// </summary>
		public bool RequestActivate(ReplyCbk<MqsResult> callback)
		{
			RecorderData data = m_Recorder.Data;
			if (data == null || m_Descriptor == null || m_Database != null)
				return false;
			SynchronizationContext context = ReplyPoster.Capture(m_bOnCallerContext);
			ReplyPoster.Post(context, () =>
			{
				XElement database = RecorderData.IsSite(data.Site, m_Descriptor.siteAddress.siteType, m_Descriptor.siteAddress.siteID)
					? data.FindDatabase(m_Descriptor.dbInformation.name) : null;
				if (database == null)
					callback(MqsResult.Failure);
				else if (((bool?)database.Attribute("isArchive") ?? false) && !m_Recorder.MayViewArchive)
					callback(MqsResult.MqsResultNoPermission);
				else
				{
					m_Database = database;
					m_Assistant = data.MySite;
					callback(MqsResult.Success);
				}
			});
			return true;
		}

		public bool RequestGetListOfDbTxs(GetListOfDbTxsReplyCallback callback)
		{
			XElement database = m_Database;
			if (database == null)
				return false;
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () => callback(MqsResult.Success, RecorderData.Transmitters(database)));
			return true;
		}

		/// <summary>The devices of one transmitter; nContext is the caller's own, handed back in the reply.</summary>
		public bool RequestGetListOfDbDevices(MqsSiteType txType, MqsSiteID txID, uint nContext, GetListOfDbDevicesReplyCallback callback)
		{
			XElement database = m_Database;
			if (database == null)
				return false;
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () =>
			{
				DeviceIdentity[] devices = RecorderData.Devices(database, txType, txID);
				callback(devices == null ? MqsResult.Failure : MqsResult.Success, nContext, devices);
			});
			return true;
		}

		public bool RequestDeactivate(ReplyCbk<MqsResult> callback)
		{
			if (m_Database == null)
				return false;
			m_Database = null;
			m_Assistant = null;
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () => callback(MqsResult.Success));
			return true;
		}

		public void Dispose()
		{
			m_Database = null;
			m_Assistant = null;
		}
	}
}
