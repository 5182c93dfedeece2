// Stand-in for the recorder SDK's synchronous site connection (ValnebexDotNet): the drives of the own site.
using System;
using System.Linq;
using System.Xml.Linq;

namespace ValnebexDotNet
{
	public class CvnSyncSite : IDisposable
	{
		readonly CvnRecorderRequester m_Recorder;
		XElement m_Site;

		public CvnSyncSite(CvnRecorderRequester recorder)
		{
			m_Recorder = recorder;
		}

		public MqsResult Connect(MqsSiteAddress site)
		{
			RecorderData data = m_Recorder.Data;
			if (data == null || m_Recorder.UserName == null)
				return MqsResult.Failure;
			if (!RecorderData.IsSite(data.Site, site.siteType, site.siteID))
				return MqsResult.Failure;
			m_Site = data.Site;
			return MqsResult.Success;
		}

		/// <summary>The drives of the connected site; null when not connected.</summary>
		public ContextDataReply<MqsDriveInformation[], UInt32> GetListOfDrives(bool refresh)
		{
			if (m_Site == null)
				return null;
			MqsDriveInformation[] drives = m_Site.Elements("drives").Elements("drive").Select(d => new MqsDriveInformation(
				(MqsDriveType)Enum.Parse(typeof(MqsDriveType), (string)d.Attribute("type")),
				(string)d.Attribute("path"), (string)d.Attribute("label") ?? "",
				(ulong?)d.Attribute("freeBytes") ?? 0)).ToArray();
			return new ContextDataReply<MqsDriveInformation[], UInt32>(MqsResult.Success, drives);
		}

		public void Disconnect()
		{
			m_Site = null;
		}

		public void Dispose()
		{
			Disconnect();
		}
	}
}
