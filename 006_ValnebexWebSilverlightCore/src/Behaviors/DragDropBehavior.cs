using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Valnebex.Web.Silverlight.Core.Interactivity;

namespace Valnebex.Web.Silverlight.Core.Behaviors
{
    /// <summary>
    /// Carries the dragged data item and the current mouse args to a drop target while the pointer
    /// moves over it.
    /// </summary>
    public class DragEventArgs : EventArgs
    {
        public DragEventArgs()
        {
        }

        public DragEventArgs(object dragItem, MouseEventArgs mouseEventArgs)
        {
            DragItem = dragItem;
            MouseEventArgs = mouseEventArgs;
        }

        public object DragItem { get; set; }
        public MouseEventArgs MouseEventArgs { get; set; }
    }

    /// <summary>
    /// Drags the element, or a templated copy of its data, inside the nearest ancestor marked
    /// IsHost. It highlights and notifies the IDropHighlight target named by DropHostName.
    /// </summary>
    public class DragDropBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty IsHostProperty =
        DependencyProperty.RegisterAttached(
        "IsHost",
        typeof(bool),
        typeof(DragDropBehavior),
        new PropertyMetadata(false));

        /// <summary>
        /// Defaults to true, so dragging is on unless it is set to false on the associated element.
        /// </summary>
        public static readonly DependencyProperty CanDragDropProperty =
        DependencyProperty.RegisterAttached(
        "CanDragDrop",
        typeof(bool),
        typeof(DragDropBehavior),
        new PropertyMetadata(true));

        private bool isUnderDropHost;

        /// <summary>
        /// NaN means there is no previous pointer position, so the first move after a press applies
        /// no delta.
        /// </summary>
        private double x = Double.NaN;
        private double y = Double.NaN;

        public static bool GetIsHost(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsHostProperty);
        }

        public static void SetIsHost(DependencyObject obj, bool value)
        {
            obj.SetValue(IsHostProperty, value);
        }
        public double X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        public double Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        public event EventHandler DragDropBegin;

        public event EventHandler<DragDropEndEventArgs> DragDropEnd;

        public string DropHostName { get; set; }

        public string DragDropTemplateKey { get; set; }

        public string HighlightDropHostStateName { get; set; }

        public string BaseStateName { get; set; }

        public static bool GetCanDragDrop(DependencyObject obj)
        {
            return (bool)obj.GetValue(CanDragDropProperty);
        }

        public static void SetCanDragDrop(DependencyObject obj, bool value)
        {
            obj.SetValue(CanDragDropProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseLeftButtonDown += new MouseButtonEventHandler(DragStart);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Removing a new delegate works because delegates compare equal by target and method.
            AssociatedObject.MouseLeftButtonDown -= new MouseButtonEventHandler(DragStart);
        }

        private void DragStart(object sender, MouseButtonEventArgs args)
        {
            if (GetCanDragDrop(this.AssociatedObject))
            {
                // ---- The element being dragged 
                UIElement element = sender as UIElement;

                // ---- The panel inside which the drag drop occurs.  This is the host.
                FrameworkElement host = FindDragDropHost(element);

                // ---- Get the position of the pointer within the host 
                Point pointerPosInHost = args.GetPosition(host);

                // ---- Get the position of the pointer within the element being dragged 
                Point pointerPosInElement = args.GetPosition(element);

                // Create a TranslateTransform for dragging the element.
                TranslateTransform translateTransform = new TranslateTransform();

                // Subtract pointerPosInElement from TranslateTransform to offset the difference
                // between the element top-left and the pointer location within the element. 
                // Subtract 2 more to allow a 2 pixel border, so the top and left do not bump
                // into the DropHost element.  Otherwise, an OnMouseMove event will fire off
                // and stop the event from bubbling up to the ScrollViewer, delaying the auto-scroll
                // feature.  
                translateTransform.X = pointerPosInHost.X - pointerPosInElement.X - 2;
                // For example, a pointer at (300,200) in the host and (20,10) in the element gives
                // an offset of (278,188).
                translateTransform.Y = pointerPosInHost.Y - pointerPosInElement.Y - 2;

                // With a template key, the dragged visual is a new ContentPresenter added to the
                // host. The host must then be a Panel and hold the template in its own Resources.
                if (!String.IsNullOrEmpty(DragDropTemplateKey))
                {
                    DataTemplate dragDropTemplate = GetDragDropTemplate(host, DragDropTemplateKey);

                    if (dragDropTemplate != null)
                    {
                        ContentPresenter contentPresenter = new ContentPresenter();
                        contentPresenter.HorizontalAlignment = HorizontalAlignment.Left;
                        contentPresenter.VerticalAlignment = VerticalAlignment.Top;
                        ((Panel)host).Children.Add(contentPresenter);

                        // ---- Set a binding to the DataContext
                        BindingOperations.SetBinding(contentPresenter, ContentPresenter.ContentProperty, new Binding());

                        // ---- Set display
                        contentPresenter.Content = ((FrameworkElement)sender).DataContext;
                        contentPresenter.ContentTemplate = dragDropTemplate;

                        element = contentPresenter;
                    }
                    else
                    {
                        // A missing template stops the drag with an exception instead of dragging
                        // the element itself.
                        throw new ArgumentNullException("There are no template under root host of " + host.ToString() + " type with key: " + DragDropTemplateKey);
                    }
                }

                // ---- If the RenderTransform is already a TranslateTransform - like the result from StackPanel.ReArrange,
                // just reuse it - it has the right offset, so do not create a new TranslateTransform.  Otherwise, 
                // if it is not a TranslateTransform - for example, the first time through or if set by the user,
                // use the one created above.  
                element.RenderTransform =
                    (element.RenderTransform is TranslateTransform) ?
                    element.RenderTransform : translateTransform;

                isUnderDropHost = false;

                // Subscribe to the MouseMove and MouseLeftButtonUp events
                element.MouseMove += new MouseEventHandler(DragDelta);
                // The handlers go on the dragged visual, not the associated element. Mouse capture
                // then routes every move and the release to it, even outside its bounds.
                element.MouseLeftButtonUp += new MouseButtonEventHandler(DragComplete);

                // Capture the mouse - MouseMove events will now be directed to the dragged element.
                element.CaptureMouse();

                // ---- Raise the drag start event 
                OnDragDropBegin(sender);
            }
        }

        private void OnDragDropBegin(object sender)
        {
            EventHandler handler = this.DragDropBegin;
            if (null != handler)
            {
                handler(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Moves the transform by the pointer's change in host coordinates and updates drop-target
        /// highlighting.
        /// </summary>
        private void DragDelta(object sender, MouseEventArgs args)
        {
            // ---- Sent by the host element that was dragged
            var element = sender as FrameworkElement;

            var host = FindDragDropHost(element);
            Point currentPointInHost = args.GetPosition(host);
            Point currentPointInElement = args.GetPosition(element);

            // ---- Calculate the distance between the current position and the previous position 
            double deltaX = currentPointInHost.X - this.X;
            // For example, a previous X of 100 and a current X of 112 add 12 to the transform.
            // While X is NaN, the delta is NaN and is skipped below.
            double deltaY = currentPointInHost.Y - this.Y;

            if (!Double.IsNaN(this.X))
            {
                ((TranslateTransform)(element.RenderTransform)).X += deltaX;
            }
            if (!Double.IsNaN(this.Y))
            {
                ((TranslateTransform)(element.RenderTransform)).Y += deltaY;
            }

            // Stored after the move is applied, so the next move measures from here.
            this.X = currentPointInHost.X;
            this.Y = currentPointInHost.Y;

            // The target is looked up only when DropHostName is set, by name within the host's
            // namescope.
            if (!string.IsNullOrEmpty(DropHostName))
            {
                // ---- Find the target drop host 
                FrameworkElement dropHost = (FrameworkElement) host.FindName(DropHostName);

                // ---- Valid drop target 
                if (dropHost is IDropHighlight)
                {
                    // ---- Position of the cursor within the drop host
                    Point currentPointInDropHost = args.GetPosition(dropHost);

                    // ---- Are we inside the host?
                    isUnderDropHost = currentPointInDropHost.X >= 0 &&
                                currentPointInDropHost.X < dropHost.ActualWidth &&
                                currentPointInDropHost.Y >= 0 &&
                                currentPointInDropHost.Y <= dropHost.ActualHeight;

                    // The highlight is recomputed on every move, so leaving the target turns it
                    // off again. The last result is kept in isUnderDropHost for the release.
                    IDropHighlight drop = (IDropHighlight)dropHost;
                    // ---- highlight the drop host while the pointer is over it
                    drop.DoHighlight(isUnderDropHost);

                    // ---- report the pointer position within the drop host
                    if (isUnderDropHost)
                    {
                        // The position is reported only while the pointer is inside the target.
                        // The item is the presenter's Content, or the element's DataContext when
                        // no template is used.
                        drop.SendMousePositionAccordingToContol(currentPointInDropHost, new DragEventArgs(GetDragItem(sender), args));
                    }
                } 
            }
        }

        private void DragComplete(object sender, MouseButtonEventArgs args)
        {
            UIElement element = sender as UIElement;

            // ---- Unsubscribe to the event handlers 
            element.MouseMove -= new MouseEventHandler(DragDelta);
            element.MouseLeftButtonUp -= new MouseButtonEventHandler(DragComplete);
            

            // Reset to NaN so the next drag's first move does not jump by the distance moved since
            // this drop.
            this.X = Double.NaN;
            this.Y = Double.NaN;

            // ---- Release the mouse 
            element.ReleaseMouseCapture();

            // This is decided by the last DragDelta, not by the release point itself.
            if (isUnderDropHost)  // Drop completed over the list: DropHost
            {
                // Find the host to remove the drag drop element
                FrameworkElement host=FindDragDropHost(element);

                // The target is found by name again here, and its highlight is cleared before the
                // dragged visual is removed.
                object dropHost = host.FindName(DropHostName);
                if (dropHost is IDropHighlight)
                {
                    ((IDropHighlight)dropHost).DoHighlight(false);
                }

                // Remove the item from the drag and drop host; without a template the dragged
                // visual is the user's own element, which stays.
                if (element != AssociatedObject)
                    ((Panel)host).Children.Remove(element);

                // DragDropEnd subscribers run before the target's DropExecute. DragDropEnd gets
                // null mouse args, while DropExecute gets the release args.
                OnDragDropEnd(sender);

                if (dropHost is IDropHighlight)
                {
                    ((IDropHighlight)dropHost).DropExecute(sender, new DragDropEndEventArgs(GetDragItem(sender), args));
                }
            }
            else
            {
                // ---- No drop completed 
                Panel host = (Panel)FindDragDropHost(element);
                // When dropped elsewhere, the dragged visual is removed from the host (unless it is
                // the user's own element) and no drop events are raised.
                if (element != AssociatedObject)
                    host.Children.Remove(element);
            }
        }

        /// <summary>
        /// Starts at the parent, so the element itself never counts as a host. Returns null if no
        /// ancestor has IsHost or the match is not a FrameworkElement.
        /// </summary>
        private static FrameworkElement FindDragDropHost(UIElement element)
        {
            // ---- Walk up the visual tree and find which object is set as IsHost = true.  This is the 
            // drag drop host.
            DependencyObject parent = VisualTreeHelper.GetParent(element);
            while (parent != null && !GetIsHost(parent))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as FrameworkElement;
        }

        private void OnDragDropEnd(object sender)
        {
            EventHandler<DragDropEndEventArgs> handler = this.DragDropEnd;
            if (null != handler)
            {
                handler(sender, new DragDropEndEventArgs(GetDragItem(sender), null));
            }
        }

        private static object GetDragItem(object sender)
        {
            ContentPresenter contentPresenter = sender as ContentPresenter;
            return contentPresenter != null ? contentPresenter.Content : ((FrameworkElement)sender).DataContext;
        }


        /// <summary>
        /// Only the given element's own Resources are searched, not its ancestors' or the
        /// application's.
        /// </summary>
        private DataTemplate GetDragDropTemplate(UIElement resourceParent, string key)
        {
            var resources = ((FrameworkElement)resourceParent).Resources;
            object template = resources[key];
            return (DataTemplate)template;
        }
    }

    /// <summary>
    /// DragItem is the presenter's Content, or the element's DataContext without a template.
    /// MouseEventArgs is null when raised through DragDropEnd.
    /// </summary>
    public class DragDropEndEventArgs : EventArgs
    {
        public object DragItem { get; set; }
        public MouseEventArgs MouseEventArgs { get; set; }

        public DragDropEndEventArgs()
        {
        }

        public DragDropEndEventArgs(object dragItem, MouseEventArgs mouseEventArgs)
        {
            DragItem = dragItem;
            MouseEventArgs = mouseEventArgs;
        }
    }
}
