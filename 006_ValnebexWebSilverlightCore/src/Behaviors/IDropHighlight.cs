using System.Windows;
using Valnebex.Web.Silverlight.Core.DomainModel.Files;

namespace Valnebex.Web.Silverlight.Core.Behaviors
{
    /// <summary>
    /// This interface is to be implemented by those custom behaviors
    /// that want to draw shape on an overlay.
    /// </summary>
    public interface IDropHighlight
    {
        /// <summary>
        /// To use in order to highlight or not the control attached to
        /// this behavior.
        /// </summary>
        /// <param name="makeHighlight">True to highlight it, false otherwise.</param>
        void DoHighlight(bool makeHighlight);

        /// <summary>
        /// Passes the cursor position to the behavior during a drag along with the drag arguments.
        /// </summary>
        void SendMousePositionAccordingToContol(Point cursorCoordinates, DragEventArgs args);

        /// <summary>
        /// This delegate is to execute the action in short in case of drop. This function
        /// should implement the drag and drop specific behavior.
        /// </summary>
        /// <param name="sender">The sender of the message.</param>
        /// <param name="e">The information about the drag and drop arguments.</param>
        void DropExecute(object sender, DragDropEndEventArgs e);
    }
}
