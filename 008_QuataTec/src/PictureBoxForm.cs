/*
 * Window that shows one image above a one-line text label, fed with frames and status text from
 * other threads. SetInfo and SetPicture pass their updates to the UI thread through BeginInvoke
 * when needed, and drop them while the window handle does not exist. CloseDialog closes the form
 * through a blocking Invoke. Each close first runs the optional UserCallback.
 */
using System.Windows.Forms;
using System.Drawing;

namespace QuataTec
{
  public class PictureBoxForm : Form
  {
    ///
    /// Required designer variable
    ///
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.PictureBox pictureBox = null;
    private UserCallbackDelegate m_UserCallback = null;
    private Label label = null;

    public PictureBoxForm()
    {
      InitializeComponent();
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if ( components != null )
        {
        	components.Dispose();
        }

      }
      base.Dispose( disposing );
    }


    ///
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    ///
    private void InitializeComponent()
    {
      this.pictureBox = new System.Windows.Forms.PictureBox();
      this.label = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // pictureBox
      // 
      this.pictureBox.Location = new System.Drawing.Point(6, 38);
      this.pictureBox.Name = "pictureBox";
      this.pictureBox.Size = new System.Drawing.Size(715, 643);
      this.pictureBox.TabIndex = 0;
      this.pictureBox.TabStop = false;
      // 
      // label
      // 
      this.label.BackColor = System.Drawing.Color.Black;
      this.label.ForeColor = System.Drawing.Color.Yellow;
      this.label.Location = new System.Drawing.Point(34, 12);
      this.label.Name = "label";
      this.label.Size = new System.Drawing.Size(652, 20);
      this.label.TabIndex = 1;
      this.label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // PictureBoxForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.WindowText;
      this.ClientSize = new System.Drawing.Size(727, 688);
      this.Controls.Add(this.label);
      this.Controls.Add(this.pictureBox);
      this.Name = "PictureBoxForm";
      this.Text = "PictureBoxForm";
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
      this.ResumeLayout(false);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
    }

    /// <summary>
    /// Runs on every close, including one started by CloseDialog, and never cancels the close.
    /// </summary>
    private void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if(m_UserCallback != null)
        m_UserCallback();
      e.Cancel = false;
    }

    public delegate void UserCallbackDelegate();

    /// <summary>
    /// Write-only; set it before the form can close, or that close runs no callback.
    /// </summary>
    public UserCallbackDelegate UserCallback
    {
      set { this.m_UserCallback = value; }
    }

		delegate void UpdateTextHandler(string info);
		public void SetInfo(string info)
		{
			// BeginInvoke needs a window handle, so text sent before the handle exists is lost.
			if (this.IsHandleCreated)
			{
				if (this.InvokeRequired)
				// Windows will call UpdateText later on its own message loop.
					this.BeginInvoke(new UpdateTextHandler(UpdateText), info);
				else
					UpdateText(info);
			}
		}

		private void UpdateText(string info)
		{
			// Checked again because the form may have closed before the queued call runs.
			if (this.IsHandleCreated)
			{
        label.Text = info;
			}
		}

		protected delegate void EditTextDelegate(string myString);

    delegate void UpdateImageHandler(Image img);
		public void SetPicture(Image img)
		{
			if (this.IsHandleCreated)
			{
				if (this.InvokeRequired)
					// Windows will call UpdateImage later on its own message loop.
					this.BeginInvoke(new UpdateImageHandler(UpdateImage), img);
				else
					UpdateImage(img);
			}
		}

		/// <summary>
		/// The form takes the caller's Image object as it is; the last image set stays shown until
		/// the next one.
		/// </summary>
		private void UpdateImage(Image img)
		{
			if (this.IsHandleCreated)
			{
        pictureBox.Image = img;
			}
		}

    public void CloseDialog()
    {
      // Without a handle there is nothing to close, and Invoke would fail.
      if(this.IsHandleCreated == false)
        return;

      if (this.Disposing == false)
      {
        MethodInvoker invoker = delegate { Close(); };
        // Invoke blocks the calling thread until Close has run on the thread that owns the form.
        this.Invoke(invoker);
      }
    }
  }
}
