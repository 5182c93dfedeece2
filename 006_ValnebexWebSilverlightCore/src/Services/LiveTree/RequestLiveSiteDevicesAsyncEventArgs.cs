/*
 * Carries the result of a request for a site's live devices. It holds the device collection and
 * the site id, both fixed at construction because their setters are private.
 */
#region Using Directives

using System;

using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

#endregion

namespace Valnebex.Web.Silverlight.Core.Services.LiveTree
{
	public class RequestLiveSiteDevicesAsyncEventArgs : EventArgs
	{
		private LiveDeviceCollection _devices;
		private UInt64 _siteId;

		/// <summary>
		/// The parameterless form passes a new empty collection, so Devices starts non-null.
		/// </summary>
		public RequestLiveSiteDevicesAsyncEventArgs()
			: this(new LiveDeviceCollection())
		{
		}

		public RequestLiveSiteDevicesAsyncEventArgs(LiveDeviceCollection devices)
		{
			Devices = devices;
			// Without a site id, SiteId stays 0.
			SiteId = 0;
		}

		public RequestLiveSiteDevicesAsyncEventArgs(LiveDeviceCollection devices, UInt64 siteId)
		{
			Devices = devices;
			SiteId = siteId;
		}

		public LiveDeviceCollection Devices
		{
			get { return _devices; }
			private set { _devices = value; }
		}

		public UInt64 SiteId
		{
			get { return _siteId; }
			private set { _siteId = value; }
		}
	}


}
