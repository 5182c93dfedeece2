/*
 * A LiveSite subtype that carries CanDragDropDevice(true) and adds nothing else.
 */
using Valnebex.Web.Silverlight.Core.Behaviors;

namespace Valnebex.Web.Silverlight.Core.DomainModel.LiveTree
{
    [CanDragDropDevice(true)]
    public class Transmitter : LiveSite
    { }
}
