/*
 * Base window that can lock itself against user input while showing a delayed wait animation.
 * StartWaitAnimation creates a hidden CapWaitAnimation owned by this window, locks input and
 * starts a 500 ms timer that shows it once. StopWaitAnimation reverses this, so operations shorter
 * than half a second never show the animation. While locked, a message hook installed on Loaded
 * swallows mouse button, wheel and key messages.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;

namespace ArchivePlayer
{   
    public class CapWindowBase : System.Windows.Window, IWaitAnimation
    {
        public delegate void WindowLockChangedEventHandler();

        /// <summary>
        /// Win32 message ids for the mouse button, wheel and key messages swallowed while locked.
        /// </summary>
        const int WM_LBUTTONDOWN = 0x0201;
        const int WM_RBUTTONDOWN = 0x0204;
        const int WM_MBUTTONDOWN = 0x0207;
        const int WM_LBUTTONUP = 0x0202;
        const int WM_RBUTTONUP = 0x0205;
        const int WM_MBUTTONUP = 0x0208;
        const int WM_LBUTTONDBLCLK = 0x0203;
        const int WM_RBUTTONDBLCLK = 0x0206;
        const int WM_MBUTTONDBLCLK = 0x0209;
        const int WM_MOUSEWHEEL = 0x020A;
        const int WM_KEYDOWN = 0x0100;
        const int WM_KEYUP = 0x0101;
          
        public event WindowLockChangedEventHandler WindowLockChanged;
        
        /// <summary>
        /// Windows Forms timer, so Tick runs through the UI thread's message loop; it serves as a
        /// one-shot delay.
        /// </summary>
        private Timer m_Timer;
        private CapWaitAnimation m_WaitAnimation;

        private bool m_bLocked;
       
        #region Constructor

        public CapWindowBase()
        {
            m_WaitAnimation = null;
            m_Timer = new Timer();
            m_Timer.Interval = 500;
            m_bLocked = false;

            //add handler
            m_Timer.Tick += new EventHandler(OnTimerTick);

            //Add Hook
            this.Loaded += new RoutedEventHandler(OnWindowBaseLoaded);
        }
        #endregion
 
        #region IWaitAnimation Members

        /// <summary>
        /// Setting the same value does nothing; a change raises WindowLockChanged through the
        /// overridable OnWindowLockChanged.
        /// </summary>
        public bool IsLocked
        {
            get { return m_bLocked; }
            set 
            { 
                //Already in this state
                if (m_bLocked == value)
                    return;

                m_bLocked = value;
                OnWindowLockChanged();
            }
        }

        /// <summary>
        /// The hook needs the window handle, which exists once the window has loaded.
        /// </summary>
        private void OnWindowBaseLoaded(object sender, RoutedEventArgs e)
        {
            HwndSource oHwndSource = System.Windows.Interop.HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            oHwndSource.AddHook(new HwndSourceHook(WndProc));
        }

        /// <summary>
        /// Setting bHandled stops WPF from processing the message, and IntPtr.Zero is returned
        /// either way. Other messages, such as mouse moves, still pass while locked.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean bHandled)
        {
            if (m_bLocked)
            {
                switch (msg)
                {
                    case WM_LBUTTONDOWN:
                    case WM_RBUTTONDOWN:
                    case WM_MBUTTONDOWN:
                    case WM_LBUTTONUP:
                    case WM_RBUTTONUP:
                    case WM_MBUTTONUP:
                    case WM_LBUTTONDBLCLK:
                    case WM_RBUTTONDBLCLK:
                    case WM_MBUTTONDBLCLK:
                    case WM_MOUSEWHEEL:
                    case WM_KEYDOWN:
                    case WM_KEYUP:
                        bHandled = true;
                        break;
                }

            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Shows the animation only if it was not stopped within the interval, then stops the timer
        /// so it fires once.
        /// </summary>
        void OnTimerTick(object sender, EventArgs e)
        {
            if (m_WaitAnimation != null)
                m_WaitAnimation.Show();

            m_Timer.Stop();
        }

        /// <summary>
        /// Returns false without change if an animation is already pending or shown. Input is
        /// locked at once, but the animation stays hidden until the timer fires.
        /// </summary>
        public bool StartWaitAnimation()
        {
            if (m_WaitAnimation != null)
                return false;
            
            m_WaitAnimation = new CapWaitAnimation();
            m_WaitAnimation.Owner = this;
            m_WaitAnimation.Visibility = Visibility.Hidden;

            IsLocked = true;
            m_Timer.Start();

            return true;
        }
                
        /// <summary>
        /// Returns false if none is active. The animation window is closed only if it was shown; a
        /// still-hidden one is simply dropped. Unlocking and Activate then return focus to this
        /// window.
        /// </summary>
        public bool StopWaitAnimation()
        {
            if (m_WaitAnimation == null)
                return false;

            if (m_Timer.Enabled)
                m_Timer.Stop();

            if (m_WaitAnimation.Visibility != Visibility.Hidden)
                m_WaitAnimation.Close();
            
            m_WaitAnimation = null;

            IsLocked = false;
            this.Activate();

            return true;
        }
    
        protected virtual void OnWindowLockChanged()
        {
            if (WindowLockChanged != null)
                WindowLockChanged();
        }

        #endregion
    }
}
