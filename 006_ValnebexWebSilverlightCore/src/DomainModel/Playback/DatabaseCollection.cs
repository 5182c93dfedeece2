/*
 * An observable Database list that XmlSerializer reads from a Databases root element with no
 * namespace; the constructor only calls the base.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    [XmlRoot("Databases", Namespace = "")]
    public class DatabaseCollection: ObservableCollection<Database>
    {
        #region Constructor

        public DatabaseCollection()
            : base()
        { }

        #endregion
    }
}
