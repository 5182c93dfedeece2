// Stand-in for the recorder SDK's site connection with asynchronous requests (ValnebexDotNet), as
// 001_ArchivePlayer uses it: connect to the own site of the data file and list its databases. A database
// whose fullPath has no root is taken relative to the data file's folder.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace ValnebexDotNet
{
	public class CvnSite : IDisposable
	{
		public delegate void GetListOfDbsReplyCallback(MqsResult eResult, MqsDBInformation[] aDbs);

		private readonly CvnRecorder2 m_Recorder;
		private readonly bool m_bOnCallerContext;
		private XElement m_Site;

		public CvnSite(CvnRecorder2 recorder, bool bOnCallerContext)
		{
			m_Recorder = recorder;
			m_bOnCallerContext = bOnCallerContext;
		}

		/// <summary>The reply is Failure for a site other than the own one, NoPermission before a login.</summary>
		public bool RequestConnect(MqsSiteType siteType, MqsSiteID siteID, IPAddress siteIP, ReplyCbk<MqsResult> callback)
		{
			RecorderData data = m_Recorder.Data;
			if (data == null || m_Site != null)
				return false;
			SynchronizationContext context = ReplyPoster.Capture(m_bOnCallerContext);
			ReplyPoster.Post(context, () =>
			{
				if (m_Recorder.User == null)
					callback(MqsResult.MqsResultNoPermission);
				else if (!RecorderData.IsSite(data.Site, siteType, siteID) || !data.MySite.ipAddress.Equals(siteIP))
					callback(MqsResult.Failure);
				else
				{
					m_Site = data.Site;
					callback(MqsResult.Success);
				}
			});
			return true;
		}

		public bool RequestGetListOfDbs(GetListOfDbsReplyCallback callback)
		{
			RecorderData data = m_Recorder.Data;
			XElement site = m_Site;
			if (data == null || site == null)
				return false;
			SynchronizationContext context = ReplyPoster.Capture(m_bOnCallerContext);
			ReplyPoster.Post(context, () =>
			{
				MqsDBInformation[] dbs = site.Elements("databases").Elements("database").Select(d => new MqsDBInformation(
					(string)site.Attribute("name") ?? "", (string)d.Attribute("name"),
					FullPath(data, (string)d.Attribute("fullPath") ?? ""), (bool?)d.Attribute("isArchive") ?? false)).ToArray();
				callback(MqsResult.Success, dbs);
			});
			return true;
		}

		private static string FullPath(RecorderData data, string sPath)
		{
			if (sPath.Length == 0 || Path.IsPathRooted(sPath) || sPath.IndexOf(':') >= 0)
				return sPath;
			return Path.GetFullPath(data.ResolvePath(sPath));
		}

		public bool RequestDisconnect(ReplyCbk<MqsResult> callback)
		{
			if (m_Site == null)
				return false;
			m_Site = null;
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () => callback(MqsResult.Success));
			return true;
		}

		public void Dispose()
		{
			m_Site = null;
		}
	}
}
