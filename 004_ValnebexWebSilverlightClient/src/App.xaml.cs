/*
 * Sets up the application's startup, exit and unhandled-exception handlers, then shows MainPage as
 * the root visual when Startup fires. When the host page passes InitParams, a small main view
 * model is created and set as the current master view model. It is then exposed to page script and
 * initialized. BasicUrl is worked out from where the package was loaded, and the constructor hands
 * it to SourceHost. Outside the debugger, unhandled exceptions are marked handled and raised again
 * later as a browser script error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Browser;
using Valnebex.Web.Silverlight.Core.Services.Logs;

namespace Valnebex.Web.Silverlight.Client
{
    public partial class App : Application
    {

        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();

            // Assigned in the constructor, so SourceHost has its base address before Startup
            // builds any view model.
            Valnebex.Web.Silverlight.Core.Services.SourceHost.BasicUrl = BasicUrl;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new MainPage();

            // Embedded mode: the host page's InitParams go to the small main view, whose public
            // methods the page's script calls.
            if (e.InitParams.Count > 0)
            {
                var smallMainViewModel = new Valnebex.Web.Silverlight.Core.AppModel.SmallMainViewModel { InitParams = e.InitParams };
                Valnebex.Web.Silverlight.Core.Data.ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel = smallMainViewModel;
                HtmlPage.RegisterScriptableObject("SmallMainViewModel", smallMainViewModel);
                // Initialize runs after registration, so page script can already reach the object
                // while it initializes.
                smallMainViewModel.Initialize();
            }
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // If the application is running outside of the debugger, report the exception using
            // the browser's exception mechanism.
            if (!System.Diagnostics.Debugger.IsAttached)
            {

                // NOTE: This will allow the application to continue running after an exception has been thrown
                // but not handled. 
                e.Handled = true;
                // The report is queued on the dispatcher and runs after this handler returns, not
                // inside it.
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }
        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Double quotes become single quotes so the text cannot end the script string
                // literal early, and CRLF becomes a literal \n escape.
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", "\\n");

                // The catch swallows any failure here, so reporting an error cannot raise another
                // unhandled exception.
                HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }

        public static string BasicUrl
        {
            get 
            {
                // With a debugger attached, a fixed host is returned instead of one taken from the
                // package location.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    return "http://10.10.11.138";
                }
                else
                {
                    var token = "ClientBin/VNWeb.Client.xap";

                    var path = Application.Current.Host.Source.AbsoluteUri.IndexOf(token);

                    var origin = Application.Current.Host.Source.AbsoluteUri.Remove(path);

                    return origin;
                }
            }
        }
    }
}
