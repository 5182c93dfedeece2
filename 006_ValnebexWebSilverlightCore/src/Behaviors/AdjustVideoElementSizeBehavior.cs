/*
 * Sizes and centres an element inside its visual parent to fit a video's pixel dimensions, which
 * are stored as attached properties on that element. A change to VideoWidth, VideoHeight or
 * MaintainAspectRatio, or a SizeChanged on the parent found when the behavior attaches, runs
 * AdjustSizeForVideoElement, which reads the three properties back from the element. When the
 * aspect ratio is kept, the video's ratio is snapped to the nearest of 4:3, 16:9 or 16:10, and the
 * largest box of that shape that fits the parent is used. Otherwise the element fills the parent,
 * and any leftover space becomes equal margins on opposite sides.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Valnebex.Web.Silverlight.Core.Interactivity;
using System.Windows.Threading;


namespace Valnebex.Web.Silverlight.Core.Behaviors
{
    /// <summary>
    /// The attached properties must be set on the associated element, not on the behavior, because
    /// both the static callbacks and OnParentSizeChanged read them from the element.
    /// </summary>
    public class AdjustVideoElementSizeBehavior : Behavior<FrameworkElement>
    {
        #region Dependency Properties

        /// <summary>
        /// The default of 0 keeps sizing idle, since AdjustSizeForVideoElement returns until both
        /// VideoWidth and VideoHeight are positive; so setting the first of the two does nothing on
        /// its own.
        /// </summary>
        public static readonly DependencyProperty VideoWidthProperty =
            DependencyProperty.RegisterAttached(
                "VideoWidth",
                typeof(double),
                typeof(AdjustVideoElementSizeBehavior),
                new PropertyMetadata((double)0, VideoWidthChanged));

        public static readonly DependencyProperty VideoHeightProperty =
            DependencyProperty.RegisterAttached(
                "VideoHeight",
                typeof(double),
                typeof(AdjustVideoElementSizeBehavior),
                new PropertyMetadata((double)0, VideoHeightChanged));

        /// <summary>
        /// Defaults to true, so unless this is set the element is snapped to a standard ratio
        /// rather than stretched to fill the parent.
        /// </summary>
        public static readonly DependencyProperty MaintainAspectRatioProperty =
            DependencyProperty.RegisterAttached(
                "MaintainAspectRatio",
                typeof(bool),
                typeof(AdjustVideoElementSizeBehavior),
                new PropertyMetadata(true, MaintainAspectRatioChanged));

        public static double GetVideoWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(VideoWidthProperty);
        }

        public static void SetVideoWidth(DependencyObject obj, double value)
        {
            obj.SetValue(VideoWidthProperty, value);
        }

        public static double GetVideoHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(VideoHeightProperty);
        }

        public static void SetVideoHeight(DependencyObject obj, double value)
        {
            obj.SetValue(VideoHeightProperty, value);
        }

        public static bool GetMaintainAspectRatio(DependencyObject obj)
        {
            return (bool)obj.GetValue(MaintainAspectRatioProperty);
        }

        public static void SetMaintainAspectRatio(DependencyObject obj, bool value)
        {
            obj.SetValue(MaintainAspectRatioProperty, value);
        }
       
        #endregion

        #region Protected Methods

        protected override void OnAttached()
        {
            base.OnAttached();
            // The parent lookup is queued on the dispatcher instead of run at once, so it runs
            // after the current work, by which time the element may be in the visual tree; if it
            // still has no parent then, no SizeChanged handler is ever attached.
            AssociatedObject.Dispatcher.BeginInvoke(RegisterToParnetEvents);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // Unhooks from the parent that RegisterToParnetEvents stored; clearing the field lets
            // a later attach look the parent up again.
            if (_parentElement != null)
                _parentElement.SizeChanged -= OnParentSizeChanged;

            _parentElement = null;
        }

        #endregion

        #region Method

        private void RegisterToParnetEvents()
        {
            // The null check keeps a repeated call from adding a second SizeChanged handler to the
            // parent.
            if (_parentElement == null)
            {
                _parentElement = FindParent(AssociatedObject);
                if (_parentElement != null)
                    _parentElement.SizeChanged += OnParentSizeChanged;
            }
        }

        private void OnParentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reads the attached properties from AssociatedObject, so this has an effect only when
            // they were set on that element.
            AdjustSizeForVideoElement(AssociatedObject);
        }

        #endregion

        #region Private Properties

        private static void VideoWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AdjustSizeForVideoElement(d);
        }

        private static void VideoHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AdjustSizeForVideoElement(d);
        }

        private static void MaintainAspectRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AdjustSizeForVideoElement(d);
        }

        /// <summary>
        /// Static and shared by the property-change callbacks and the parent's SizeChanged handler;
        /// it finds the parent again from the visual tree rather than using _parentElement. It
        /// returns without change when either video dimension is not positive, when d has no
        /// FrameworkElement visual parent, or when d is not a FrameworkElement.
        /// </summary>
        private static void AdjustSizeForVideoElement(DependencyObject d)
        {
            double width = 0;
            double height = 0;
            double availableWidth = 0;
            double availableHeight = 0;
            double dAspectRatio = 0;
            double dWidthFactor = 0;
            double dHeightFactor = 0;
            double videoWidth = GetVideoWidth(d);
            double videoHeight = GetVideoHeight(d);
            bool bMaintainAspectRatio = GetMaintainAspectRatio(d);

            if (videoWidth <= 0 || videoHeight <= 0)
                return;

            FrameworkElement parentElement = FindParent(d);
            if (parentElement == null)
                return;

            var element = d as FrameworkElement;
            if (element == null)
                return;

           // The measuring and assignment run in a callback passed to
           // Execute.Instance.PostToUiThread; the parent's ActualWidth and ActualHeight are read
           // inside it, and a parent with a zero dimension leaves the element unchanged.
           Execute.Instance.PostToUiThread(state =>
            {
                 availableWidth = parentElement.ActualWidth;
                 availableHeight = parentElement.ActualHeight;

                 if (availableWidth <= 0 || availableHeight <= 0)
                     return;

                // Without the aspect ratio the element takes the parent's full size, and the
                // margins computed below come out as zero.
                if (!bMaintainAspectRatio)
                {
                    width = availableWidth;
                    height = availableHeight;
                }
                else
                {
                    // When the width is more than twice the height, the ratio is taken against
                    // double the height: 3840 by 1080 gives 3840 / 2160, about 1.78, while 1920 by
                    // 1080 gives the same 1.78 directly.
                    if (videoHeight * 2 < videoWidth)
                        dAspectRatio = videoWidth / (videoHeight * 2);
                    else
                        dAspectRatio = videoWidth / videoHeight;

                    // Picks the reference ratio closest to the measured one: about 1.6 lands on
                    // 16:10, 1.78 on 16:9, and anything not strictly closer to 16:10 or 16:9 falls
                    // through to 4:3.
                    if (Math.Abs(dAspectRatio - d16on10AspectRatio) < Math.Abs(dAspectRatio - d16on9AspectRatio) &&
                        Math.Abs(dAspectRatio - d16on10AspectRatio) < Math.Abs(dAspectRatio - d4on3AspectRatio))
                    {
                        dWidthFactor = 16;
                        dHeightFactor = 10;
                    }
                    else if (Math.Abs(dAspectRatio - d16on9AspectRatio) < Math.Abs(dAspectRatio - d4on3AspectRatio) &&
                        Math.Abs(dAspectRatio - d16on9AspectRatio) < Math.Abs(dAspectRatio - d16on10AspectRatio))
                    {
                        dWidthFactor = 16;
                        dHeightFactor = 9;
                    }
                    else
                    {
                        dWidthFactor = 4;
                        dHeightFactor = 3;
                    }

                    // Fits by width first, then by height if that overflows: 16:9 in an 800 by 600
                    // parent gives 800 by 450, while 4:3 in a 1000 by 600 parent first gives a
                    // height of 750, too tall, so it becomes 800 by 600.
                    width = availableWidth;
                    height = (availableWidth * dHeightFactor) / dWidthFactor;
                    if (height > availableHeight)
                    {
                        height = availableHeight;
                        width = (height * dWidthFactor) / dHeightFactor;
                    }

                }

                element.Width = width;
                element.Height = height;

                // Splits the leftover space equally to centre the element: 800 by 450 in an 800 by
                // 600 parent gets margins of 0, 75, 0, 75.
                var newMargin = new Thickness((availableWidth - width) / 2, (availableHeight - height) / 2,
                    (availableWidth - width) / 2, (availableHeight - height) / 2);

                element.Margin = newMargin;
            }, null);           
        }

        private static FrameworkElement FindParent(DependencyObject d)
        {
            return VisualTreeHelper.GetParent(d) as FrameworkElement;
        }

        #endregion

        #region Private Variables

        private FrameworkElement _parentElement;
        private const string s4on3AspectRatio = "1.33";
        private const string s16on9AspectRatio = "1.78";
        private const string s16on10AspectRatio = "1.60";
        /// <summary>
        /// Reference ratios that the measured video ratio is compared with; 1.33 and 1.78 are
        /// rounded values of 4:3 and 16:9.
        /// </summary>
        private const double d4on3AspectRatio = 1.33;
        private const double d16on9AspectRatio = 1.78;
        private const double d16on10AspectRatio = 1.6;

        #endregion
    }
}
