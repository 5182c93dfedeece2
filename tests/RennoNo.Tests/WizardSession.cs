/*
 * Drives BaseWizard on a dedicated STA thread that runs its own WinForms message loop, and the
 * caller waits up to a minute for that thread. The test script is awaited from the wizard's Shown
 * handler, so it runs on the UI thread and closes the wizard when done. A 100 ms timer on the same
 * thread scans the other open forms: it fills a file dialog with FileToPick and answers message
 * boxes from the queued results, recording their text in Messages. The script and the ticks both
 * run on the UI thread, so they never touch these fields at the same time; the caller reads them
 * after the thread ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using RennoNo;

namespace RennoNo.Tests
{
    /// <summary>
    /// Runs the wizard window on a UI thread of its own, plays a script on it and answers its
    /// message boxes in turn, keeping what each one said as "caption: text".
    /// </summary>
    internal sealed class WizardSession
    {
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Answers are taken front to back, one per message box; once the queue is empty every
        /// further box gets OK.
        /// </summary>
        private readonly Queue<DialogResult> m_answers;
        private BaseWizard m_wizard;

        private WizardSession(DialogResult[] answers)
        {
            m_answers = new Queue<DialogResult>(answers);
        }

        public static string IniPath
        {
            // GetFullPath resolves the two ".." steps, so a base of X\bin\Debug\ gives
            // X\VNData\Settings\WebConfig\Ini\WebServerConfig.ini.
            get { return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../VNData/Settings/WebConfig/Ini/WebServerConfig.ini")); }
        }

        public static string RunDir
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static WizardSession Run(string definition, Func<WizardSession, Task> script, params DialogResult[] answers)
        {
            WizardSession session = new WizardSession(answers);
            // Set on the UI thread and read only after Join has returned, so the caller sees the
            // value that was written.
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    // a fresh UI thread, as at the program's start: the form's first control then
                    // installs the WinForms context (no test runner's context flows in)
                    SynchronizationContext.SetSynchronizationContext(null);
                    // Built inside the thread, so the form's handles belong to the thread that
                    // runs its message loop.
                    session.m_wizard = new BaseWizard(definition);
                    using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
                    {
                        timer.Interval = 100;
                        // A modal message box or file dialog runs a nested message loop that still
                        // dispatches timer ticks, so dialogs get answered while the wizard's own
                        // code is blocked in ShowDialog.
                        timer.Tick += (s, e) => session.AnswerDialogs();
                        timer.Start();
                        // The handler is async void. Each await hands control back to
                        // Application.Run, and the WinForms context brings the script's
                        // continuations back to this thread. The IsDisposed check covers a script
                        // that has already closed the wizard itself.
                        session.m_wizard.Shown += async (s, e) =>
                        {
                            try { await script(session); }
                            catch (Exception ex) { error = ex; }
                            if (!session.m_wizard.IsDisposed) session.m_wizard.Close();
                        };
                        // Blocks until the wizard closes, whether the script or one of its own
                        // buttons closes it.
                        Application.Run(session.m_wizard);
                    }
                }
                catch (Exception ex) { error = ex; }
            });
            // WinForms windows and the COM-based dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // After 60 s the thread is left running. The recorded messages go into the timeout
            // text because an unanswered dialog is the usual reason a wizard stays open.
            if (!thread.Join(60000))
                throw new TimeoutException("the wizard did not close; messages: " + string.Join(" | ", session.Messages));
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return session;
        }

        public BaseWizard Wizard
        {
            get { return m_wizard; }
        }

        /// <summary>A control or field of the wizard, by its name in BaseWizard.</summary>
        public T Get<T>(string name)
        {
            // GetField returns null for an unknown name, which gives a NullReferenceException
            // here; a wrong T gives an InvalidCastException.
            return (T)typeof(BaseWizard).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_wizard);
        }

        public void Click(string buttonName)
        {
            // PerformClick raises Click only when the button can be selected, so a disabled or
            // hidden button does nothing.
            Get<Button>(buttonName).PerformClick();
        }

        /// <summary>Lets the UI thread run until the condition holds.</summary>
        public async Task Until(Func<bool> condition, int timeoutMs = 20000)
        {
            // Polls every 50 ms. Each Task.Delay lets the message loop run in between, and the
            // condition is checked again on the UI thread.
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("condition not met; messages: " + string.Join(" | ", Messages));
                await Task.Delay(50);
            }
        }

        /// <summary>The file that the next file dialog picks, and the titles of those shown.</summary>
        public string FileToPick;
        public readonly List<string> FileDialogTitles = new List<string>();

        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        private void AnswerDialogs()
        {
            // A snapshot, because answering a dialog closes it and would change OpenForms during
            // the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (form == m_wizard || !form.Visible)
                    continue;

                // A file dialog is recognised by an exact ComboBox in DropDown style together with
                // a button whose text is "Open" once the "&" mnemonic is removed.
                ComboBox fileName = Descendants(form).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                Button open = Descendants(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Open");
                if (fileName != null && open != null && FileToPick != null)
                {
                    FileDialogTitles.Add(form.Text);
                    fileName.Text = FileToPick;
                    // Cleared so that one assignment answers exactly one dialog; a later file
                    // dialog stays open until the script sets another file.
                    FileToPick = null;
                    open.PerformClick();
                    continue;
                }

                if (!form.GetType().Name.Contains("MessageBox"))
                    continue;

                // If the private field is absent, the message is recorded with an empty text.
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                Messages.Add(form.Text + ": " + (text != null ? text.GetValue(form) : ""));
                // Setting DialogResult on a form shown modally closes it, and ShowDialog returns
                // this value.
                form.DialogResult = m_answers.Count > 0 ? m_answers.Dequeue() : DialogResult.OK;
            }
        }

        /// <summary>A port on 127.0.0.1 that nothing listens on right now.</summary>
        public static int FreePort()
        {
            // Port 0 asks the system for any free port. Stopping the listener releases the port
            // again, so the number is only known to be free at this moment.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
