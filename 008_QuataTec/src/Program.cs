/*
 * Starts the desktop application by opening a console window and registering a process-exit
 * handler that frees it. It then runs either the mobile test form or the main GUI, chosen by the
 * configured test type.
 */
using System;
using System.Windows.Forms;

namespace QuataTec
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // A missing console entry point is ignored, so startup continues without a console.
            try { Win32.AllocConsole(); } catch (EntryPointNotFoundException) { }
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            int test_type = Properties.Settings.Default.TestType;

            if (test_type == (int)TestType.QuickMobile)
                Application.Run(new QAMobileTest());
            else
                Application.Run(new Gui());
        }

        static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            try { Win32.FreeConsole(); } catch (EntryPointNotFoundException) { }
        }
    }
}
