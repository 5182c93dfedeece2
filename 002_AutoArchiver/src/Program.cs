/*
 * Entry point that installs the global exception handlers and then checks for administrator
 * rights. With those rights it runs the main form; without them it relaunches its own executable
 * with elevation and ends. Errors on the UI thread are shown in a message box with the whole
 * inner-exception chain, and then the application exits.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Diagnostics;

namespace AutoArchiver
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;
			// CatchException sends UI-thread exceptions to ThreadException instead of the default
			// dialog. This mode has to be set before any control is created.
			Application.SetUnhandledExceptionMode(System.Windows.Forms.UnhandledExceptionMode.CatchException);
			Application.ThreadException += ApplicationThreadException;

			var identity = WindowsIdentity.GetCurrent();
			var winPrinc = new WindowsPrincipal(identity);
			if (winPrinc.IsInRole(WindowsBuiltInRole.Administrator))
			{
				Application.Run(new AutoArchiverForm());
			}
			else
			{
				var pi = new ProcessStartInfo();
				pi.UseShellExecute = true;
				pi.WorkingDirectory = System.Environment.CurrentDirectory;
				pi.FileName = Application.ExecutablePath;
				// Shell execute with the runas verb asks Windows for elevation through the UAC
				// prompt. The new process runs this same check again, now as administrator.
				pi.Verb = "runas";
				try
				{
					Process.Start(pi);
				}
				catch
				{
					// If the user declines elevation or the start fails, Process.Start throws, and
					// Main returns without showing any window.
					return;
				}
				Application.Exit();
			}
		}

		static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Exception ex = e.ExceptionObject as Exception;
			System.Text.StringBuilder errorSb = new System.Text.StringBuilder();
			FillExceptionInfo(ex, errorSb);

			errorSb.ToString();
		}

		static void ApplicationThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			System.Text.StringBuilder errorSb = new System.Text.StringBuilder();
			FillExceptionInfo(e.Exception, errorSb);

			// After the error text is shown, the application exits instead of continuing.
			MessageBox.Show(errorSb.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			Application.Exit();
		}

		static void FillExceptionInfo(Exception ex, StringBuilder sb)
		{
			sb.AppendFormat("Error type {0}\r\n", ex.GetType());
			sb.AppendFormat("Source object: {0}\r\n", ex.Source);
			sb.AppendFormat("Method name {0}\r\n", ex.TargetSite);
			sb.AppendFormat("Message description: {0}\r\n", ex.Message);
			sb.AppendFormat("Calling stack: {0}\r\n\r\n", ex.StackTrace);
			// Recurses through inner exceptions, appending one block per exception, outermost
			// first, with a blank line between blocks.
			if (ex.InnerException != null)
			{
				FillExceptionInfo(ex.InnerException, sb);
			}
		}
	}
}
