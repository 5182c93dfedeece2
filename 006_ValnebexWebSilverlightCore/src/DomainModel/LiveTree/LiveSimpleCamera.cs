/*
 * Live camera type that adds no members to LiveCamera; it differs only by its attributes, which
 * name the simple controller template.
 */
using Valnebex.Web.Silverlight.Core.Presentation;
using Valnebex.Web.Silverlight.Core.Behaviors;

namespace Valnebex.Web.Silverlight.Core.DomainModel.LiveTree
{
    [DataTemplate("LiveVideoTemplate")]
    [ControllerDataTemplate("SimpleControllerTemplate")]
    [CanDragDropDevice(true)]
	public class LiveSimpleCamera : LiveCamera
	{
		public LiveSimpleCamera()
            : base()
        {
		}
	}
}
