/*
 * Live camera type that adds no members to LiveCamera; it differs only by the template and
 * drag-drop attributes on the class.
 */
using Valnebex.Web.Silverlight.Core.Presentation;
using Valnebex.Web.Silverlight.Core.Behaviors;

namespace Valnebex.Web.Silverlight.Core.DomainModel.LiveTree
{
    [DataTemplate("LiveVideoTemplate")]
    [ControllerDataTemplate("PtzControllerTemplate")]
    [CanDragDropDevice(true)]
    public class LivePtzCamera : LiveCamera
    {
        public LivePtzCamera()
            : base()
        {
		}
	}
}
