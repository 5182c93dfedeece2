/*
 * An observable LiveSite list that XmlSerializer reads from a Sites root element with no
 * namespace; the constructor only calls the base.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel.LiveTree
{
    [XmlRoot("Sites", Namespace = "")]
    public class LiveSiteCollection : ObservableCollection<LiveSite>
    {
        #region Constructor

        public LiveSiteCollection()
            : base()
        { }

        #endregion
    }
}
