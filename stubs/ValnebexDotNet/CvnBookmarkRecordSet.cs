// Stand-in for the recorder SDK's bookmark record set (ValnebexDotNet), as 001_ArchivePlayer uses it: the
// bookmarks of one recorded device of the data file (see ArchiveDevice). The record at a time is the last
// bookmark at or before it; each change of record is raised as NewRecordEvent with the record's XML,
//   <Bookmark Time=".."><Text X=".." Y="..">text</Text></Bookmark>,
// or an empty string when no bookmark is at or before the time. Events and replies: see ReplyPoster.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace ValnebexDotNet
{
	public class CvnBookmarkRecordSet : IDisposable
	{
		public enum Direction
		{
			MQR_MCS_FORWARD,
			MQR_MCS_BACKWARD,
			MQR_MCS_NONE,
		}

		public delegate void NewRecordEventHandler(CvnBookmarkRecordSet sender, string sBookmarkXml);
		public delegate void RequestReplyCallback(object sender, MqsResult eResult);

		public event NewRecordEventHandler NewRecordEvent;

		private readonly CvnRecorder2 m_Recorder;
		private readonly bool m_bOnCallerContext;
		private readonly DateTime m_InitTime;
		private readonly MqsDeviceAddress m_Device;
		private readonly MqsSiteType m_DBSiteType;
		private readonly MqsSiteID m_DBSiteID;
		private readonly string m_sFilterText;
		private readonly IPAddress m_DBSiteIP;
		private readonly MqsDBInformation m_DBInformation;
		private XElement[] m_aBookmarks;
		private XElement m_CurrentRecord;
		private bool m_bHasRecord;

		/// <summary>sFilterText: only bookmarks whose text holds it (empty: all of them).</summary>
		public CvnBookmarkRecordSet(CvnRecorder2 recorder, bool bOnCallerContext, DateTime initTime, MqsDeviceAddress device,
		                            MqsSiteType dbSiteType, MqsSiteID dbSiteID, string sFilterText, IPAddress dbSiteIP,
		                            MqsDBInformation dbInformation)
		{
			m_Recorder = recorder;
			m_bOnCallerContext = bOnCallerContext;
			m_InitTime = initTime;
			m_Device = device;
			m_DBSiteType = dbSiteType;
			m_DBSiteID = dbSiteID;
			m_sFilterText = sFilterText ?? "";
			m_DBSiteIP = dbSiteIP;
			m_DBInformation = dbInformation;
		}

		/// <summary>The direction that the position is moving in; records are followed whatever it is.</summary>
		public Direction CurrentDirection { get; set; }

		/// <summary>Reads the device's bookmarks and positions the set at its start time. Failure for an unknown device.</summary>
		public bool RequestActivate(RequestReplyCallback callback)
		{
			RecorderData data = m_Recorder.Data;
			if (data == null || m_aBookmarks != null || m_DBSiteIP == null || !m_DBSiteIP.Equals(data.MySite.ipAddress))
				return false;
			SynchronizationContext context = ReplyPoster.Capture(m_bOnCallerContext);
			ReplyPoster.Post(context, () =>
			{
				ArchiveDevice device = ArchiveDevice.Find(data, m_DBSiteType, m_DBSiteID, m_DBInformation, m_Device);
				if (device == null)
				{
					callback(this, MqsResult.Failure);
					return;
				}
				m_aBookmarks = device.Bookmarks.Where(b => b.Value.Contains(m_sFilterText)).ToArray();
				SetPosition(m_InitTime, context);
				callback(this, MqsResult.Success);
			});
			return true;
		}

		public void SetPositionByTime(DateTime time)
		{
			if (m_aBookmarks != null)
				SetPosition(time, ReplyPoster.Capture(m_bOnCallerContext));
		}

		private void SetPosition(DateTime time, SynchronizationContext context)
		{
			XElement record = m_aBookmarks.LastOrDefault(b => ArchiveDevice.Time(b, "time") <= time);
			if (m_bHasRecord && record == m_CurrentRecord)
				return;
			m_bHasRecord = true;
			m_CurrentRecord = record;
			string sXml = record == null ? "" : new XElement("Bookmark",
				new XAttribute("Time", ArchiveDevice.Time(record, "time").ToString("s", CultureInfo.InvariantCulture)),
				new XElement("Text", new XAttribute("X", (string)record.Attribute("x") ?? "0"),
				             new XAttribute("Y", (string)record.Attribute("y") ?? "0"), record.Value)).ToString();
			ReplyPoster.Post(context, () =>
			{
				NewRecordEventHandler handler = NewRecordEvent;
				if (handler != null && m_aBookmarks != null)
					handler(this, sXml);
			});
		}

		public bool RequestDeactivate(RequestReplyCallback callback)
		{
			if (m_aBookmarks == null)
				return false;
			m_aBookmarks = null;
			m_bHasRecord = false;
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () => callback(this, MqsResult.Success));
			return true;
		}

		public void Dispose()
		{
			m_aBookmarks = null;
		}
	}
}
