/*
 * An observable list of Cluster items that raises change notices for binding.
 */
using System.Collections.ObjectModel;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Groups
{
    public class ClusterCollection : ObservableCollection<Cluster>
    {
    }
}
