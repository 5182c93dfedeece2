// Stand-in for the maker's WizardUtilities.MessageBoxAutoClose: a message box that closes itself
// after the given time. It is a small modal form of its own, so it can be shown from any thread.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WizardUtilities
{
    public static class MessageBoxAutoClose
    {
        /// <summary>
        /// Shows the message until a button is pressed or the time is over; a box closed by the
        /// time returns DialogResult.Cancel.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, TimeSpan tsTimeout)
        {
            using (Form form = new Form())
            using (Timer timer = new Timer())
            {
                form.Text = caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.TopMost = true;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                FlowLayoutPanel panelMain = new FlowLayoutPanel();
                panelMain.FlowDirection = FlowDirection.TopDown;
                panelMain.AutoSize = true;
                panelMain.Padding = new Padding(10);

                FlowLayoutPanel panelText = new FlowLayoutPanel();
                panelText.AutoSize = true;
                Icon iconShown = GetIcon(icon);
                if (iconShown != null)
                {
                    PictureBox pictureBox = new PictureBox();
                    pictureBox.Image = iconShown.ToBitmap();
                    pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
                    panelText.Controls.Add(pictureBox);
                }
                Label label = new Label();
                label.Text = text;
                label.AutoSize = true;
                label.Margin = new Padding(10);
                panelText.Controls.Add(label);
                panelMain.Controls.Add(panelText);

                FlowLayoutPanel panelButtons = new FlowLayoutPanel();
                panelButtons.AutoSize = true;
                panelButtons.Anchor = AnchorStyles.Right;
                foreach (DialogResult result in GetResults(buttons))
                {
                    Button button = new Button();
                    button.Text = result.ToString();
                    button.DialogResult = result;
                    panelButtons.Controls.Add(button);
                    if (form.AcceptButton == null)
                        form.AcceptButton = button;
                }
                panelMain.Controls.Add(panelButtons);
                form.Controls.Add(panelMain);

                timer.Interval = Math.Max(1, (int)tsTimeout.TotalMilliseconds);
                timer.Tick += delegate
                {
                    timer.Stop();
                    form.Close();
                };
                form.Shown += delegate { timer.Start(); };

                form.ShowDialog();
                return form.DialogResult;
            }
        }

        private static DialogResult[] GetResults(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:         return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel:      return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:            return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel:      return new[] { DialogResult.Retry, DialogResult.Cancel };
                default:                                 return new[] { DialogResult.OK };
            }
        }

        private static Icon GetIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:       return SystemIcons.Error;
                case MessageBoxIcon.Warning:     return SystemIcons.Warning;
                case MessageBoxIcon.Question:    return SystemIcons.Question;
                case MessageBoxIcon.Information: return SystemIcons.Information;
                default:                         return null;
            }
        }
    }
}
