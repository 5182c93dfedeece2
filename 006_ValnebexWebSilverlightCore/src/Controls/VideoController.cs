using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Valnebex.Web.Silverlight.Core.Interactivity.Core;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    /// <summary>
    /// Video controller. This control manages the display of a custom control
    /// named _menuBar. The control defines behavior which controls the 
    /// display of the menu based on mouse behavior.
    /// </summary>
    public class VideoController : Grid
    {
        private Control _menuBar;
        private DispatcherTimer _showTimer;
        private DispatcherTimer _hideTimer;
        private bool _bIsMenuBarVisible = false;

        public VideoController()
        {
            Loaded += new RoutedEventHandler(OnLoaded);
            MouseEnter += new MouseEventHandler(OnMouseEnter);
            MouseLeave += new MouseEventHandler(OnMouseLeave);
        }

        /// <summary>
        /// Loaded event.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event arguments.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The timers are created on Loaded, so the mouse handlers below depend on Loaded
            // having run first.
            _showTimer = new DispatcherTimer();
            _showTimer.Interval = TimeSpan.FromMilliseconds(150);
            _showTimer.Tick += new EventHandler(OnShowTimerTick);

            _hideTimer = new DispatcherTimer();
            _hideTimer.Interval = TimeSpan.FromSeconds(5);
            _hideTimer.Tick += new EventHandler(OnHideTimerTick);
           
            // The menu bar comes from the control's own markup by name; when it is absent, the
            // mouse handlers do nothing.
            _menuBar = FindName("_menuBar") as Control;
            if (_menuBar != null)
            {
                _menuBar.MouseEnter += new MouseEventHandler(OnMenuBarMouseEnter);
                _menuBar.MouseLeave += new MouseEventHandler(OnMenuBarMouseLeave);                
            }
        }

        /// <summary>
        /// Mouse enter event.
        /// </summary>
        /// <param name="sender">Object initiating the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (_menuBar == null)
                return;

            SetShowTimer();                        
        }

        /// <summary>
        /// Mouse leave event.
        /// </summary>
        /// <param name="sender">Object Initiating the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            // MouseLeave can fire while the pointer is still inside the control's bounds, such as
            // when it moves onto a child element, so the menu is only reset once the pointer is
            // really outside the rectangle.
            Rect r = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            if (r.Contains(e.GetPosition(this)))
                return;

            if (_menuBar == null)
                return;

            // Both timers are stopped first so that a pending show or hide tick cannot reopen or
            // re-close the menu after the pointer has left.
            if (_showTimer.IsEnabled)
                _showTimer.Stop();

            if (_hideTimer.IsEnabled)
                _hideTimer.Stop();

            if (_bIsMenuBarVisible)
            {
                // The menu is closed only when the show timer or the menu bar actually opened it;
                // this keeps the flag and the visual state in step.
                ExtendedVisualStateManager.GoToElementState(this, "MenuClosed", true);
                _bIsMenuBarVisible = false;
            }
        }

        /// <summary>
        /// Menu bar mouse enter event.
        /// </summary>
        /// <param name="sender">Menu bar object.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMenuBarMouseEnter(object sender, MouseEventArgs e)
        {
            // While the pointer is over the menu bar, both timers are stopped so the menu stays
            // open in front for as long as the pointer rests there.
            ExtendedVisualStateManager.GoToElementState(this, "MenuOpenInFront", true);
            _bIsMenuBarVisible = true;

            if (_showTimer.IsEnabled)
                _showTimer.Stop();

            if (_hideTimer.IsEnabled)
                _hideTimer.Stop();            
        }

        /// <summary>
        /// Menu bar mouse leave event.
        /// </summary>
        /// <param name="sender">Menu bar object.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMenuBarMouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the menu bar drops it back behind the video and restarts the five second
            // countdown to closing.
            ExtendedVisualStateManager.GoToElementState(this, "MenuOpenInBack", true);

            SetHideTimer();
        }

        /// <summary>
        /// Show timer event.
        /// </summary>
        /// <param name="sender">Show timer.</param>
        /// <param name="e">Event data.</param>
        private void OnShowTimerTick(object sender, EventArgs e)
        {
            // DispatcherTimer repeats until stopped, so each tick handler stops its own timer to
            // make it fire once.
            _showTimer.Stop();
            ExtendedVisualStateManager.GoToElementState(this, "MenuOpenInBack", true);
            _bIsMenuBarVisible = true;

            // The menu counts as visible once opened here or from the menu bar, so a pointer that
            // passes through in under 150 ms without reaching the menu bar never opens it.
            SetHideTimer();
        }

        /// <summary>
        /// Hide timer event.
        /// </summary>
        /// <param name="sender">Hide timer.</param>
        /// <param name="e">Event arguments.</param>
        private void OnHideTimerTick(object sender, EventArgs e)
        {
            _hideTimer.Stop();
            // The visibility flag is left unchanged here, so a later MouseLeave also sends
            // MenuClosed.
            ExtendedVisualStateManager.GoToElementState(this, "MenuClosed", true);
        }

        /// <summary>
        /// Sets the show timer.
        /// </summary>
        private void SetShowTimer()
        {
            // Stopping before starting restarts the full interval, so repeated entries push the
            // delay back rather than stacking ticks.
            if (_showTimer.IsEnabled)
                _showTimer.Stop();

            _showTimer.Start();
        }

        /// <summary>
        /// Sets the hide timer.
        /// </summary>
        private void SetHideTimer()
        {
            if (_hideTimer.IsEnabled)
                _hideTimer.Stop();

            _hideTimer.Start();
        }
    }
}
