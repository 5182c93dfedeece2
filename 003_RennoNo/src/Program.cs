/*
 * Reads an optional wizard file and output file from the command line, builds a BaseWizard from
 * the first, then either shows it as a window or runs it silently, depending on UseGui. Only the
 * silent path yields a meaningful exit code.
 */
using System;
using System.Windows.Forms;
using System.Runtime;
using System.Runtime.CompilerServices;


namespace RennoNo
{
    internal static class BaseWizardProgram
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main()
        {
            string[] arrArgs = System.Environment.GetCommandLineArgs();
            // Index 0 is the executable path, so user arguments start at 1; absent arguments stay
            // null.
            string strWizFile = arrArgs.Length > 1 ? arrArgs[1] : null;
            string strOutFile = arrArgs.Length > 2 ? arrArgs[2] : null;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            BaseWizard batchApp = new BaseWizard(strWizFile);

            batchApp.OutFile = strOutFile;

            if (batchApp.UseGui)
            {
                Application.Run(batchApp);

                return 0; // cancel is not propegated from gui
            }

            // The silent run's result becomes the process exit code.
            return (int)batchApp.RunSilent();

        }
    }
}
