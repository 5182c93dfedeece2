using System.Collections.ObjectModel;

namespace Valnebex.Web.Silverlight.Core.Interactivity
{
    /// <summary>
    /// The actions of a trigger, invoked in order.
    /// </summary>
    public class TriggerActionCollection : Collection<TriggerAction>
    {
    }
}
