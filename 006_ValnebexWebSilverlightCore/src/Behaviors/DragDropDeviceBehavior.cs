/*
 * Lets a user drag an element's DataContext as a floating copy and drop it onto a named target. A
 * left-button press arms the drag, and the next mouse move builds a ContentPresenter ghost inside
 * the nearest ancestor marked with the attached IsDragHost property, then moves mouse capture to
 * it. From then on the ghost's own MouseMove, MouseLeftButtonUp and LostMouseCapture handlers move
 * it, hit-test the drop host, and either drop or cancel. ResetDragInfo ends each of these paths by
 * clearing the flags, releasing capture, unhooking the ghost's handlers and removing the ghost.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Data;
using Valnebex.Web.Silverlight.Core.Interactivity;

namespace Valnebex.Web.Silverlight.Core.Behaviors
{
    public class DragDropDeviceBehavior : Behavior<FrameworkElement>
    {
         /// <summary>
         /// Set by OnDragDelta when the last pointer position lay inside the drop host's bounds.
         /// OnDragEnd reads it to decide whether to drop, and ResetDragInfo clears it.
         /// </summary>
         bool _bIsUnderDropHost = false;

        /// <summary>
        /// Armed by a left-button press on the associated element; while it is true and no ghost
        /// exists, the next mouse move starts the drag.
        /// </summary>
        private bool _bIsDragged = false;
        /// <summary>
        /// Both points are in the drag host root's coordinates; _ptCurrent is the last position
        /// seen and turns each move into a delta.
        /// </summary>
        private Point _ptOrigin;
        private Point _ptCurrent;
    
        /// <summary>
        /// The ghost ContentPresenter while a drag runs, null otherwise; being non-null stops
        /// OnAssociatedMouseMove from creating a second ghost.
        /// </summary>
        private UIElement _draggedSource = null;

        public static bool GetIsDragHost(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDragHostProperty);
        }

        public static void SetIsDragHost(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragHostProperty, value);
        }

        // Using a DependencyProperty as the backing store for CanDragDrop.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CanDragDropProperty =
            DependencyProperty.Register("CanDragDrop", typeof(bool), typeof(DragDropDeviceBehavior), new PropertyMetadata(true));
           
        public bool CanDragDrop
        {
            get { return (bool)GetValue(CanDragDropProperty); }
            set { SetValue(CanDragDropProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsDragHost.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsDragHostProperty =
            DependencyProperty.RegisterAttached("IsDragHost", typeof(bool), typeof(DragDropDeviceBehavior), new PropertyMetadata(false));


        string _sDragDropTemplateKey;

        /// <summary>
        /// Key looked up in the drag host root's Resources to get the DataTemplate the ghost uses.
        /// </summary>
        public string DragDropTemplateKey
        {
            get { return _sDragDropTemplateKey; }
            set { _sDragDropTemplateKey = value; }
        }

        string _sDropHostName;
        
        /// <summary>
        /// Resolved with FindName on the drag host root; the named element acts as a drop target
        /// only if it implements IDropHighlight.
        /// </summary>
        public string DropHostName
        {
            get { return _sDropHostName; }
            set { _sDropHostName = value; }
        }


        #region PrivateMethods

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(OnAssociatedMouseDown);
            this.AssociatedObject.MouseMove += new System.Windows.Input.MouseEventHandler(OnAssociatedMouseMove);
            this.AssociatedObject.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(OnAssociatedMouseUp);
            this.AssociatedObject.LostMouseCapture += new System.Windows.Input.MouseEventHandler(OnAssociatedLostMouseCapture);
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.MouseLeftButtonDown -= OnAssociatedMouseDown;
            this.AssociatedObject.MouseMove -= new System.Windows.Input.MouseEventHandler(OnAssociatedMouseMove);
            this.AssociatedObject.MouseLeftButtonUp -= OnAssociatedMouseUp;
            this.AssociatedObject.LostMouseCapture -= OnAssociatedLostMouseCapture;
            base.OnDetaching();
        }

        void OnAssociatedMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            bool canDragDrop = GetCanDragDrop(this.AssociatedObject);
            if (!canDragDrop)
                return;

            _bIsDragged = true;

        }

        private void OnAssociatedMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_bIsDragged && (_draggedSource == null))
            {
                // The ghost is added to this root's Children, so the marked ancestor must be a
                // Panel.
                FrameworkElement dragHostRoot = GetDragHostRoot(sender as DependencyObject);

                _ptOrigin = e.GetPosition(dragHostRoot);
                
                // Starting the transform at the pointer position puts the top-left aligned ghost's
                // corner under the pointer.
                var transform = new TranslateTransform();
                transform.X = _ptOrigin.X;
                transform.Y = _ptOrigin.Y;


                _ptCurrent = _ptOrigin;

                ContentPresenter dragCtrl = new ContentPresenter();
                dragCtrl.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                dragCtrl.VerticalAlignment = System.Windows.VerticalAlignment.Top; 
                (dragHostRoot as Panel).Children.Add(dragCtrl);
  
                BindingOperations.SetBinding(dragCtrl, ContentPresenter.ContentProperty, new Binding());

                // The ghost shows the dragged element's DataContext through the template below.
                dragCtrl.Content = (sender as FrameworkElement).DataContext;
                dragCtrl.ContentTemplate =  dragHostRoot.Resources[DragDropTemplateKey] as DataTemplate; 
                // A NaN width lets the ghost size itself to its content.
                dragCtrl.Width = Double.NaN;
                

                _draggedSource = dragCtrl;


                _draggedSource.RenderTransform = transform;

                // Register for events
                _draggedSource.MouseMove += OnDragDelta;
                // Capture moves to the ghost just below, so further moves and the release reach
                // these handlers instead of the associated element's.
                _draggedSource.MouseLeftButtonUp += OnDragEnd;
                _draggedSource.LostMouseCapture += OnDragInterrupted;

                // Capture the mouse
                _draggedSource.CaptureMouse();
            }

        }

        private void OnAssociatedMouseUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // A release before any move only disarms; with no ghost, ResetDragInfo just clears the
            // flags.
            _bIsDragged = false;
            ResetDragInfo(sender);
        }

        void OnAssociatedLostMouseCapture(object sender, System.Windows.Input.MouseEventArgs e)
        {
            _bIsDragged = false;
        }


        void OnDragDelta(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_draggedSource == null)
                return;

            if (String.IsNullOrEmpty(DropHostName) == false)
            {
                // Here sender is the ghost, whose parent is the host root itself, so the upward
                // walk finds the root at its first step.
                FrameworkElement dragHostRoot = GetDragHostRoot(sender as DependencyObject);
                FrameworkElement dropHost = dragHostRoot.FindName(DropHostName) as FrameworkElement;

                if (dropHost is IDropHighlight)
                {
                    Point ptUnderDropHost = e.GetPosition(dropHost);

                    // Inclusive bounds test in the drop host's own coordinates, so a 200×100 host
                    // accepts points from (0,0) through (200,100).
                    _bIsUnderDropHost = (ptUnderDropHost.X >= 0 && ptUnderDropHost.X <= dropHost.ActualWidth &&
                    ptUnderDropHost.Y >= 0 && ptUnderDropHost.Y <= dropHost.ActualHeight);
                    
                    IDropHighlight dropHighlightHost = (IDropHighlight)dropHost;

                    // Called on every move, so leaving the host turns the highlight off again.
                    dropHighlightHost.DoHighlight(_bIsUnderDropHost);

                    //Event Sender is of type ContentPresenter which has the underlying content.
                    if (_bIsUnderDropHost)
                    {
                        dropHighlightHost.SendMousePositionAccordingToContol(ptUnderDropHost, new DragEventArgs(((ContentPresenter)sender).Content, e));
                    }

                }

                Point ptCurrent = e.GetPosition(dragHostRoot);


                // Example: last point (100,50), new point (110,45) gives dX 10 and dY -5, so the
                // ghost shifts exactly as far as the pointer did.
                double dX = ptCurrent.X - _ptCurrent.X;
                double dY = ptCurrent.Y - _ptCurrent.Y;

                _ptCurrent = ptCurrent;

                TranslateTransform transform = _draggedSource.RenderTransform as TranslateTransform;
                transform.X += dX;
                transform.Y += dY;

            }

        }

        void OnDragEnd(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_draggedSource != null)
            {
                FrameworkElement dragHostRoot = GetDragHostRoot(sender as DependencyObject);
                
                if (dragHostRoot != null)
                {
                    // Relies on the value left by the last OnDragDelta; no hit-test is done at
                    // release.
                    if (_bIsUnderDropHost)
                    {                          
                        FrameworkElement dropHost = dragHostRoot.FindName(DropHostName) as FrameworkElement;

                        // The highlight is cleared before DropExecute receives the ghost's
                        // content.
                        if (dropHost is IDropHighlight)
                        {
                            (dropHost as IDropHighlight).DoHighlight(false);

                            ((IDropHighlight)dropHost).DropExecute(sender, new DragDropEndEventArgs(((ContentPresenter)sender).Content, e));
                        }
                       
                    }
                }

                // Runs whether or not a drop happened.
                ResetDragInfo(sender);
            }
        }

        void OnDragInterrupted(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Losing capture mid-drag cancels without calling DropExecute.
            ResetDragInfo(sender);
        }

        private void ResetDragInfo(object sender)
        {
            _bIsDragged = false;
            _bIsUnderDropHost = false;

            if (_draggedSource != null)
            {
                _draggedSource.ReleaseMouseCapture();

                // Deregister events
                _draggedSource.MouseMove -= OnDragDelta;
                _draggedSource.MouseLeftButtonUp -= OnDragEnd;
                _draggedSource.LostMouseCapture -= OnDragInterrupted;

                // When sender is the ghost its parent is the host root; when sender is the
                // associated element the walk starts from that element.
                FrameworkElement dragHostRoot = GetDragHostRoot(sender as DependencyObject);

                if (dragHostRoot != null)
                {
                    (dragHostRoot as Panel).Children.Remove(_draggedSource);
                    // Clearing it here is what lets the next press and move create a new ghost.
                    _draggedSource = null;
                }
            }
        }


        private bool GetCanDragDrop(DependencyObject obj)
        {
            return true;
        }


        #endregion PrivateMethods


        #region Static Methods

        /// <summary>
        /// Walks visual parents starting at obj's parent, so obj itself is never tested. Returns
        /// the first ancestor whose IsDragHost is true, or null when none exists or that ancestor
        /// is not a FrameworkElement.
        /// </summary>
        private static FrameworkElement GetDragHostRoot(DependencyObject obj)
        {
            DependencyObject parent0 = VisualTreeHelper.GetParent(obj);

            while (parent0 != null && !GetIsDragHost(parent0))
            {
                parent0 = VisualTreeHelper.GetParent(parent0);
            }
            return parent0 as FrameworkElement;
        }
        #endregion StaticMethods
    }
}
