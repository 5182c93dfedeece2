// Stand-in for the recorder SDK's settings object (ValnebexDotNet), as 001_ArchivePlayer uses it: the
// bookmark settings and the camera masking state of the own site, from the data file's
// <bookmarkSettings .../> (handed on as XML) and <cameraMasking dataRemoved="true|false" />.
using System;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace ValnebexDotNet
{
	public class CvnSettings : IDisposable
	{
		public delegate void GetBookmarkSettingsReplyCallback(MqsResult eResult, string sBookmarkSettingsXml);
		public delegate void GetCameraMaskingSettingsReplyCallback(MqsResult eResult, string sMaskingSettingsXml);

		private readonly CvnRecorder2 m_Recorder;
		private readonly bool m_bOnCallerContext;
		private MqsSiteType m_SiteType;
		private MqsSiteID m_SiteID;
		private IPAddress m_SiteIP;
		private XElement m_Site;

		public CvnSettings(CvnRecorder2 recorder, MqsStatusEventFlags eStatusEvents, bool bOnCallerContext)
		{
			m_Recorder = recorder;
			m_bOnCallerContext = bOnCallerContext;
		}

		/// <summary>The site whose settings are read.</summary>
		public void SetSiteKeyData(MqsSiteType siteType, MqsSiteID siteID, IPAddress siteIP)
		{
			m_SiteType = siteType;
			m_SiteID = siteID;
			m_SiteIP = siteIP;
		}

		public bool RequestActivate(ReplyCbk<MqsResult> callback)
		{
			RecorderData data = m_Recorder.Data;
			if (data == null || m_SiteType == null || m_Site != null)
				return false;
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () =>
			{
				if (!RecorderData.IsSite(data.Site, m_SiteType, m_SiteID) || !data.MySite.ipAddress.Equals(m_SiteIP))
					callback(MqsResult.Failure);
				else
				{
					m_Site = data.Site;
					callback(MqsResult.Success);
				}
			});
			return true;
		}

		/// <summary>The settings XML, or an empty string when the site has none. The data is read at every request.</summary>
		public bool RequestGetBookmarkSettings(bool bRefresh, GetBookmarkSettingsReplyCallback callback)
		{
			XElement site = m_Site;
			if (site == null)
				return false;
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () =>
			{
				XElement settings = site.Element("bookmarkSettings");
				callback(MqsResult.Success, settings == null ? "" : new XElement("BookmarkSettings", settings.Attributes()).ToString());
			});
			return true;
		}

		/// <summary>
		/// The masking state of the site's cameras (camera null: all of them): E_MaskingDataRemoved when the
		/// masking data was removed, which forbids playback, else Success.
		/// </summary>
		public bool RequestGetCameraMaskingSettings(DeviceIdentity camera, bool bRefresh, GetCameraMaskingSettingsReplyCallback callback)
		{
			XElement site = m_Site;
			if (site == null)
				return false;
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () =>
			{
				XElement masking = site.Element("cameraMasking");
				bool bRemoved = masking != null && ((bool?)masking.Attribute("dataRemoved") ?? false);
				callback(bRemoved ? MqsResult.E_MaskingDataRemoved : MqsResult.Success,
				         masking == null ? "" : new XElement("CameraMasking", masking.Attributes()).ToString());
			});
			return true;
		}

		public bool RequestDeactivate(ReplyCbk<MqsResult> callback)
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
