/*
 * Tests the web server configuration wizard in two ways: window tests pass a private static body
 * to InstallDomain.Run, which opens the wizard with WizardSession.Run and drives its named
 * controls inside a callback; silent tests start RennoNo.exe as a separate process with a
 * definition file and an output file and check its exit code. Both read or write the ini at
 * WizardSession.IniPath, so each test writes or deletes it first. In the tests that check
 * session.Messages, the DialogResult arguments of Run match its message texts one for one and in
 * order.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace RennoNo.Tests
{
    /// <summary>
    /// One test a job of the wizard, each from the program's start: the window through BaseWizard
    /// itself, the silent run through RennoNo.exe. They share the install's WebServerConfig.ini, so
    /// they stay in one class and run one after another.
    /// </summary>
    public class BaseWizardJobTests
    {
        private static void WriteIni(string text)
        {
            // File.WriteAllText creates no missing directory, so the folder is made first.
            Directory.CreateDirectory(Path.GetDirectoryName(WizardSession.IniPath));
            File.WriteAllText(WizardSession.IniPath, text);
        }

        private static void DeleteIni()
        {
            if (File.Exists(WizardSession.IniPath))
                File.Delete(WizardSession.IniPath);
        }

        /// <summary>
        /// The "N" format gives 32 hex digits without dashes; the files stay in the temp folder
        /// after the test.
        /// </summary>
        private static string TempFile(string extension, string content)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void Open_ShowsTheExistingConfiguration()
        {
            InstallDomain.Run(Open_ShowsTheExistingConfigurationInInstall);
        }

        private static void Open_ShowsTheExistingConfigurationInInstall()
        {
            string cert = TempFile(".crt", "cert");
            string key = TempFile(".key", "key");
            // ws_protocol=1 must select the HTTPS button; the save test below shows HTTP written
            // back as 0.
            WriteIni("[setup]\nws_protocol=1\nws_http_port=8081\nws_https_port=8444\nws_create_ssl_cert=0\n" +
                     "ws_certificate_file=" + cert + "\nws_key_file=" + key + "\n");

            // The callback returns a Task; checks that need no waiting return a finished one.
            WizardSession.Run(null, s =>
            {
                Assert.True(s.Get<RadioButton>("radioButtonHTTPS").Checked);
                Assert.Equal("8081", s.Get<TextBox>("textBoxHttpPort").Text);
                Assert.Equal("8444", s.Get<TextBox>("textBoxHttpsPort").Text);
                Assert.False(s.Get<CheckBox>("checkBoxSelfSigned").Checked);
                Assert.Equal(cert, s.Get<TextBox>("textBoxCertificate").Text);
                Assert.Equal(key, s.Get<TextBox>("textBoxKey").Text);
                return Task.FromResult(0);
            });
        }

        [Fact]
        public void ProtocolAndSelfSigned_ShowAndEnableControls_BrowseFillsThePath()
        {
            InstallDomain.Run(ProtocolAndSelfSigned_ShowAndEnableControls_BrowseFillsThePathInInstall);
        }

        private static void ProtocolAndSelfSigned_ShowAndEnableControls_BrowseFillsThePathInInstall()
        {
            DeleteIni();
            string key = TempFile(".key", "key");

            WizardSession session = WizardSession.Run(null, s =>
            {
                // HTTP hides the HTTPS port, certificate and key controls and disables the
                // self-signed box.
                s.Get<RadioButton>("radioButtonHTTP").Checked = true;
                Assert.True(s.Get<TextBox>("textBoxHttpPort").Visible);
                Assert.False(s.Get<TextBox>("textBoxHttpsPort").Visible);
                Assert.False(s.Get<TextBox>("textBoxCertificate").Visible);
                Assert.False(s.Get<Button>("buttonKey").Visible);
                Assert.False(s.Get<CheckBox>("checkBoxSelfSigned").Enabled);

                s.Get<RadioButton>("radioButtonHTTPS").Checked = true;
                Assert.False(s.Get<TextBox>("textBoxHttpPort").Visible);
                Assert.True(s.Get<TextBox>("textBoxHttpsPort").Visible);
                Assert.True(s.Get<Button>("buttonKey").Visible);

                // A self-signed certificate disables both browse buttons; unchecking enables them
                // again.
                s.Get<CheckBox>("checkBoxSelfSigned").Checked = true;
                Assert.False(s.Get<Button>("buttonKey").Enabled);
                Assert.False(s.Get<Button>("buttonCertificate").Enabled);
                s.Get<CheckBox>("checkBoxSelfSigned").Checked = false;
                Assert.True(s.Get<Button>("buttonKey").Enabled);
                Assert.True(s.Get<Button>("buttonCertificate").Enabled);

                // FileToPick is the name given back to the file dialog that Click opens;
                // FileDialogTitles below shows exactly one dialog, with the key's title.
                s.FileToPick = key;
                s.Click("buttonKey");
                Assert.Equal(key, s.Get<TextBox>("textBoxKey").Text);
                return Task.FromResult(0);
            });

            Assert.Equal(new[] { "Choose location of SSL key file..." }, session.FileDialogTitles);
        }

        [Fact]
        public void PortOutsideTheRange_IsRefusedWithTheErrorMark()
        {
            InstallDomain.Run(PortOutsideTheRange_IsRefusedWithTheErrorMarkInInstall);
        }

        private static void PortOutsideTheRange_IsRefusedWithTheErrorMarkInInstall()
        {
            DeleteIni();

            WizardSession.Run(null, s =>
            {
                TextBox box = s.Get<TextBox>("textBoxHttpPort");
                ErrorProvider errorProvider = s.Get<ErrorProvider>("errorProviderProtocol");

                // 65536 is one past the top of the range and refused; ValidateChildren is false
                // when any child fails validation, and 65535 passes and clears the mark to "".
                box.Text = "65536";
                Assert.False(s.Wizard.ValidateChildren());
                Assert.Equal("port must be a number in the range [1...65535]", errorProvider.GetError(box));

                box.Text = "65535";
                Assert.True(s.Wizard.ValidateChildren());
                Assert.Equal("", errorProvider.GetError(box));
                return Task.FromResult(0);
            });
        }

        [Fact]
        public void SaveAndExit_RefusesABusyPort_ThenWritesRunsReportsAndCloses()
        {
            InstallDomain.Run(SaveAndExit_RefusesABusyPort_ThenWritesRunsReportsAndClosesInInstall);
        }

        private static void SaveAndExit_RefusesABusyPort_ThenWritesRunsReportsAndClosesInInstall()
        {
            DeleteIni();
            // Port 0 lets the system choose a free port; the listener holds it until the finally
            // block below.
            TcpListener busy = new TcpListener(IPAddress.Loopback, 0);
            busy.Start();
            int busyPort = ((IPEndPoint)busy.LocalEndpoint).Port;
            int freePort = WizardSession.FreePort();
            string liveOutput = null;

            WizardSession session;
            try
            {
                session = WizardSession.Run(null, async s =>
                {
                    TextBox output = s.Get<TextBox>("textBoxOutput");
                    s.Get<RadioButton>("radioButtonHTTP").Checked = true;
                    s.Get<TextBox>("textBoxHttpPort").Text = busyPort.ToString();
                    // With the busy port, Yes to the continue question, then OK to the port and
                    // failure messages; nothing may be written to the ini.
                    s.Click("buttonConfigure");
                    Assert.False(File.Exists(WizardSession.IniPath));

                    s.Get<TextBox>("textBoxHttpPort").Text = freePort.ToString();
                    s.Get<CheckBox>("checkBoxStatus").Checked = true;
                    s.Click("buttonConfigure");
                    // The wizard closes itself after success, which ends the wait; the first
                    // output with "Applying" is kept to show the text appears while the run goes
                    // on.
                    await s.Until(() =>
                    {
                        if (s.Wizard.IsDisposed || !s.Wizard.Visible)
                            return true;
                        if (liveOutput == null && output.Text.Contains("Applying"))
                            liveOutput = output.Text;
                        return false;
                    });
                }, DialogResult.Yes, DialogResult.OK, DialogResult.OK, DialogResult.Yes, DialogResult.OK);
            }
            finally
            {
                // Stopped in finally so the port is freed even when Run throws.
                busy.Stop();
            }

            Assert.Equal(new[]
            {
                "Configuration Process...: Continue?",
                "HTTP port trouble...: HTTP port " + busyPort + " is unavailable for use!",
                "Configuration Process...: Configuration Failed!",
                "Configuration Process...: Continue?",
                "Configuration: Configuration complete!: Configuration complete.",
            }, session.Messages);
            Assert.StartsWith("Configuration started at ", liveOutput);
            string ini = File.ReadAllText(WizardSession.IniPath);
            // The HTTP choice is saved as ws_protocol=0 with the free port.
            Assert.Contains("ws_protocol=0", ini);
            Assert.Contains("ws_http_port=" + freePort, ini);
            Assert.True(session.Wizard.IsDisposed);
        }

        [Fact]
        public void AbortDuringARun_ThenCancelWarnsNothingWasCompleted()
        {
            InstallDomain.Run(AbortDuringARun_ThenCancelWarnsNothingWasCompletedInInstall);
        }

        private static void AbortDuringARun_ThenCancelWarnsNothingWasCompletedInInstall()
        {
            DeleteIni();

            WizardSession session = WizardSession.Run(null, async s =>
            {
                TextBox output = s.Get<TextBox>("textBoxOutput");
                s.Get<RadioButton>("radioButtonHTTP").Checked = true;
                s.Get<TextBox>("textBoxHttpPort").Text = WizardSession.FreePort().ToString();
                s.Get<CheckBox>("checkBoxStatus").Checked = true;
                s.Click("buttonConfigure");
                // Read before the run ends; Get also reaches this private field by name.
                Thread worker = s.Get<Thread>("m_thrWhileProcessRunning");
                await s.Until(() => output.Text.Contains("Applying"));

                // pressed right after a status update, while the worker waits for the next one
                bool pressed = false;
                // Invalidated fires when the output box repaints after a status update; the flag
                // allows one abort, and BeginInvoke posts the click to run after this handler
                // returns rather than inside it.
                output.Invalidated += (o, e) =>
                {
                    if (!pressed) { pressed = true; s.Wizard.BeginInvoke(new Action(() => s.Click("buttonAbort"))); }
                };
                // the worker ends once its report, with the resume question, is done
                await s.Until(() => !worker.IsAlive);

                // After an abort the progress bar turns red and no ws_worker_servers_ssl step may
                // have been applied.
                Assert.Equal(Color.Red, s.Get<Control>("progressBarConfiguration").ForeColor);
                Assert.Contains("Configuration aborted at ", output.Text);
                Assert.DoesNotContain("ws_worker_servers_ssl", output.Text);
                s.Click("buttonExit");
            }, DialogResult.Yes, DialogResult.Yes, DialogResult.OK);

            Assert.Equal(new[]
            {
                "Configuration Process...: Continue?",
                "Configuration: Configuration aborted!: Do you wish to resume configuration?\n(Press No to exit application)",
                "Configuration Process...: Configuration was not completed.\nSettings will not take effect!",
            }, session.Messages);
            Assert.True(session.Wizard.IsDisposed);
        }

        private static int RunSilent(string definition, string outFile)
        {
            string exe = Path.Combine(WizardSession.RunDir, "RennoNo.exe");
            // Under Mono the exe runs through the mono command with its path as first argument;
            // every path is quoted for spaces.
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo psi = new ProcessStartInfo(mono ? "mono" : exe,
                (mono ? "\"" + exe + "\" " : "") + "\"" + definition + "\" \"" + outFile + "\"");
            // EnvironmentVariables needs UseShellExecute false; MONO_IOMAP=all makes Mono map file
            // name case and backslashes.
            psi.UseShellExecute = false;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(psi))
            {
                // A run over 60 s fails the test instead of hanging it.
                Assert.True(process.WaitForExit(60000));
                return process.ExitCode;
            }
        }

        [Fact]
        public void SilentRun_ExitCodeIniAndOutFile()
        {
            DeleteIni();
            int port = WizardSession.FreePort();
            // A good definition must exit with 0, write both settings to the ini and log each
            // applied value.
            string good = TempFile(".ini", "[setup]\nws_protocol=0\nws_http_port=" + port + "\n[load_balancer]\nws_run_load_balancer=1\n");
            string outFile = TempFile(".log", "");

            Assert.Equal(0, RunSilent(good, outFile));
            string ini = File.ReadAllText(WizardSession.IniPath);
            Assert.Contains("ws_http_port=" + port, ini);
            Assert.Contains("ws_run_load_balancer=1", ini);
            string log = File.ReadAllText(outFile);
            Assert.Contains("Applying ws_http_port=" + port + " ... OK", log);
            Assert.Contains("Configuration finished at ", log);

            TcpListener busy = new TcpListener(IPAddress.Loopback, 0);
            busy.Start();
            try
            {
                int busyPort = ((IPEndPoint)busy.LocalEndpoint).Port;
                string definition = TempFile(".ini", "[setup]\nws_protocol=0\nws_http_port=" + busyPort + "\n");
                // A port already in use gives exit code 1 and the port message in the output file.
                Assert.Equal(1, RunSilent(definition, outFile));
                Assert.Contains("HTTP port " + busyPort + " is unavailable for use!", File.ReadAllText(outFile));
            }
            finally
            {
                busy.Stop();
            }

            string badPort = TempFile(".ini", "[setup]\nws_protocol=0\nws_http_port=http\n");
            // A port that is not a number fails with the range message.
            Assert.Equal(1, RunSilent(badPort, outFile));
            Assert.Contains("port must be a number in the range [1...65535]", File.ReadAllText(outFile));

            // HTTPS without a self-signed certificate needs a certificate file, and this path does
            // not exist.
            string noCert = TempFile(".ini", "[setup]\nws_protocol=1\nws_https_port=" + port + "\nws_create_ssl_cert=0\nws_certificate_file=/nowhere/site.crt\n");
            Assert.Equal(1, RunSilent(noCert, outFile));
            Assert.Contains("A valid SSL certificate file must be specified in order to use HTTPS protocol!", File.ReadAllText(outFile));

            // With no ini present, "default" as the definition must exit with 1 and create no ini.
            DeleteIni();
            Assert.Equal(1, RunSilent("default", outFile));
            Assert.False(File.Exists(WizardSession.IniPath));
        }
    }
}
