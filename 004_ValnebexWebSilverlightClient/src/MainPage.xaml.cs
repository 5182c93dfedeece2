/*
 * Every 100 ms, reads the browser window's client size and resizes the HTML element that hosts the
 * plugin. Each dimension is set to "100%", or to the layout root's minimum in pixels when the
 * window is smaller than that. The page then scrolls instead of shrinking the control below its
 * minimum size. The page also logs every unhandled exception and its inner exception through
 * LogService. With a debugger attached, it then breaks into the debugger.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Threading;
using Valnebex.Web.Silverlight.Core.Services.Logs;

namespace Valnebex.Web.Silverlight.Client
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Started in the constructor and never stopped, so resizing runs for as long as the page
        /// exists.
        /// </summary>
        private DispatcherTimer _updateTimer = new DispatcherTimer();

        public MainPage()
        {
            InitializeComponent();

            _updateTimer.Interval = TimeSpan.FromMilliseconds(100);
            _updateTimer.Tick += new EventHandler(OnUpdateTimerTick);
            _updateTimer.Start();


            Application.Current.UnhandledException += this.OnUnhadledException;
        }

        private void OnUpdateTimerTick(object sender, EventArgs e)
        {
            MatchSizeForLayoutRoot();
        }
        private void MatchSizeForLayoutRoot()
        {
            string cssWidth, cssHeight;

            object browserHeight = ((ScriptObject)HtmlPage.Document.DocumentElement).GetProperty("clientHeight");
            object browserWidth = ((ScriptObject)HtmlPage.Document.DocumentElement).GetProperty("clientWidth");

            // When the browser does not report a size, this tick changes nothing and the next tick
            // tries again.
            if (browserWidth == null || browserHeight == null)
                return;

            // Obtain the page width and height
            int width = Convert.ToInt32(browserWidth);
            int height = Convert.ToInt32(browserHeight);

            // If the height is less than the height specified in CSS
            // then set the Silverlight control to that minimum size
            if (width < LayoutRoot.MinWidth)
                cssWidth = LayoutRoot.MinWidth.ToString("F0");
            else
                cssWidth = "100%";

            // F0 gives whole pixels, e.g. MinHeight 600 with a window height of 500 gives "600",
            // while a height of 800 gives "100%".
            if (height < LayoutRoot.MinHeight)
                cssHeight = LayoutRoot.MinHeight.ToString("F0");
            else
                cssHeight = "100%";

            // Get high-level container
            HtmlElement parent = HtmlPage.Document.GetElementById("silverlightControlHostObject");

            // Set width / height on HTML elements
            if (parent == null)
                return;

            // Only the element with this id is resized, and nothing changes when the page has no
            // such element.
            parent.SetAttribute("width", cssWidth);
            parent.SetAttribute("height", cssHeight);
        }

        /// <summary>
        /// Runs in addition to App's handler, which is why it only logs and never sets Handled.
        /// </summary>
        private void OnUnhadledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            Valnebex.Web.Silverlight.Core.Services.Logs.LogService.LogError("Exception --> " + e.ExceptionObject.Message);
            Valnebex.Web.Silverlight.Core.Services.Logs.LogService.LogError("Exception Stack Track --> " + e.ExceptionObject.StackTrace);
            if (e.ExceptionObject.InnerException != null)
            {
                Valnebex.Web.Silverlight.Core.Services.Logs.LogService.LogError("Inner Exception --> " + e.ExceptionObject.InnerException.Message);
                Valnebex.Web.Silverlight.Core.Services.Logs.LogService.LogError("Inner Exception Stack Trace --> " + e.ExceptionObject.InnerException.StackTrace);
            }

            // App's handler leaves the exception unhandled when a debugger is attached, so
            // stopping here lets it be inspected first.
            if (System.Diagnostics.Debugger.IsAttached)
                System.Diagnostics.Debugger.Break();
        }

    }
}
