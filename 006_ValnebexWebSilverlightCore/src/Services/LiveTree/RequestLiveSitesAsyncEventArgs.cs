/*
 * Carries the site collection from a sites reply to RequestSitesCompleted subscribers; the
 * parameterless constructor supplies an empty collection so Sites starts non-null.
 */
using System;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

namespace Valnebex.Web.Silverlight.Core.Services.LiveTree
{
    public class RequestLiveSitesAsyncEventArgs : EventArgs
    {
        public RequestLiveSitesAsyncEventArgs()
            : this(new LiveSiteCollection())
        { }

        public RequestLiveSitesAsyncEventArgs(LiveSiteCollection sites)
        {
            Sites = sites;
        }

        public LiveSiteCollection Sites { get; private set; }
    }
}
