/*
 * An observable list of LiveRoot items; the constructor adds nothing to the base empty list.
 */
using System.Collections.ObjectModel;

namespace Valnebex.Web.Silverlight.Core.DomainModel.LiveTree
{
    public class LiveRootCollection : ObservableCollection<LiveRoot>
    {
        #region Constructor
    
        public LiveRootCollection()
            : base()
        { }

        #endregion  
    }
}
