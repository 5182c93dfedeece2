using System;
using System.Windows.Forms;

namespace AutoArchiver
{
    partial class AutoArchiverForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoArchiverForm));
            this._btnArchive = new System.Windows.Forms.Button();
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this._lbDevices = new System.Windows.Forms.ListBox();
            this._cbDrives = new System.Windows.Forms.ComboBox();
            this._dateTimePicker = new System.Windows.Forms.DateTimePicker();
            this._btnAbort = new System.Windows.Forms.Button();
            this._gbSettings = new System.Windows.Forms.GroupBox();
            this._btnSaveAndExit = new System.Windows.Forms.Button();
            this._txtHours = new System.Windows.Forms.NumericUpDown();
            this._lblHours = new System.Windows.Forms.Label();
            this._lblEndTime = new System.Windows.Forms.Label();
            this._lblDrive = new System.Windows.Forms.Label();
            this._txtPassword = new System.Windows.Forms.TextBox();
            this._txtUserName = new System.Windows.Forms.TextBox();
            this._lblPassword = new System.Windows.Forms.Label();
            this._lblUserName = new System.Windows.Forms.Label();
            this._lblCredentials = new System.Windows.Forms.Label();
            this._chkAutoStart = new System.Windows.Forms.CheckBox();
            this._pbProgress = new System.Windows.Forms.ProgressBar();
            this._timer = new System.Windows.Forms.Timer(this.components);
            this._lblAutoStartExpl = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._lblSelDrive = new System.Windows.Forms.Label();
            this._lblTimeExpl = new System.Windows.Forms.Label();
            this._lblSaveExpl = new System.Windows.Forms.Label();
            this._gbSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtHours)).BeginInit();
            this.SuspendLayout();
            // 
            // _btnArchive
            // 
            this._btnArchive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnArchive.Location = new System.Drawing.Point(211, 475);
            this._btnArchive.Name = "_btnArchive";
            this._btnArchive.Size = new System.Drawing.Size(88, 23);
            this._btnArchive.TabIndex = 78;
            this._btnArchive.Text = "Start Archive";
            this._btnArchive.UseVisualStyleBackColor = true;
            this._btnArchive.Visible = false;
            this._btnArchive.Click += new System.EventHandler(this.OnArchive);
            // 
            // _statusStrip
            // 
            this._statusStrip.Location = new System.Drawing.Point(0, 501);
            this._statusStrip.Name = "_statusStrip";
            this._statusStrip.Size = new System.Drawing.Size(328, 22);
            this._statusStrip.SizingGrip = false;
            this._statusStrip.TabIndex = 77;
            // 
            // _lbDevices
            // 
            this._lbDevices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._lbDevices.Enabled = false;
            this._lbDevices.FormattingEnabled = true;
            this._lbDevices.Location = new System.Drawing.Point(220, 459);
            this._lbDevices.Name = "_lbDevices";
            this._lbDevices.Size = new System.Drawing.Size(79, 17);
            this._lbDevices.TabIndex = 79;
            this._lbDevices.Visible = false;
            // 
            // _cbDrives
            // 
            this._cbDrives.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._cbDrives.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbDrives.FormattingEnabled = true;
            this._cbDrives.Location = new System.Drawing.Point(111, 175);
            this._cbDrives.Name = "_cbDrives";
            this._cbDrives.Size = new System.Drawing.Size(171, 21);
            this._cbDrives.TabIndex = 80;
            this._cbDrives.SelectedIndexChanged += new System.EventHandler(this.OnDriveChanged);
            // 
            // _dateTimePicker
            // 
            this._dateTimePicker.CustomFormat = "HH:mm";
            this._dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this._dateTimePicker.Location = new System.Drawing.Point(160, 280);
            this._dateTimePicker.Name = "_dateTimePicker";
            this._dateTimePicker.ShowUpDown = true;
            this._dateTimePicker.Size = new System.Drawing.Size(57, 20);
            this._dateTimePicker.TabIndex = 81;
            // 
            // _btnAbort
            // 
            this._btnAbort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnAbort.Location = new System.Drawing.Point(113, 459);
            this._btnAbort.Name = "_btnAbort";
            this._btnAbort.Size = new System.Drawing.Size(88, 23);
            this._btnAbort.TabIndex = 82;
            this._btnAbort.Text = "Abort Archive";
            this._btnAbort.UseVisualStyleBackColor = true;
            this._btnAbort.Click += new System.EventHandler(this.OnAbortArchive);
            // 
            // _gbSettings
            // 
            this._gbSettings.Controls.Add(this._lblSaveExpl);
            this._gbSettings.Controls.Add(this._lblTimeExpl);
            this._gbSettings.Controls.Add(this._lblSelDrive);
            this._gbSettings.Controls.Add(this.label1);
            this._gbSettings.Controls.Add(this._btnSaveAndExit);
            this._gbSettings.Controls.Add(this._txtHours);
            this._gbSettings.Controls.Add(this._lblHours);
            this._gbSettings.Controls.Add(this._lblEndTime);
            this._gbSettings.Controls.Add(this._lblDrive);
            this._gbSettings.Controls.Add(this._dateTimePicker);
            this._gbSettings.Controls.Add(this._txtPassword);
            this._gbSettings.Controls.Add(this._txtUserName);
            this._gbSettings.Controls.Add(this._lblPassword);
            this._gbSettings.Controls.Add(this._cbDrives);
            this._gbSettings.Controls.Add(this._lblUserName);
            this._gbSettings.Controls.Add(this._lblCredentials);
            this._gbSettings.Location = new System.Drawing.Point(8, 50);
            this._gbSettings.Name = "_gbSettings";
            this._gbSettings.Size = new System.Drawing.Size(315, 373);
            this._gbSettings.TabIndex = 83;
            this._gbSettings.TabStop = false;
            this._gbSettings.Text = "Settings";
            // 
            // _btnSaveAndExit
            // 
            this._btnSaveAndExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnSaveAndExit.Location = new System.Drawing.Point(105, 342);
            this._btnSaveAndExit.Name = "_btnSaveAndExit";
            this._btnSaveAndExit.Size = new System.Drawing.Size(88, 23);
            this._btnSaveAndExit.TabIndex = 85;
            this._btnSaveAndExit.Text = "Save && Exit";
            this._btnSaveAndExit.UseVisualStyleBackColor = true;
            this._btnSaveAndExit.Click += new System.EventHandler(this.OnSaveAndExit);
            // 
            // _txtHours
            // 
            this._txtHours.Location = new System.Drawing.Point(160, 248);
            this._txtHours.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this._txtHours.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._txtHours.Name = "_txtHours";
            this._txtHours.Size = new System.Drawing.Size(57, 20);
            this._txtHours.TabIndex = 85;
            this._txtHours.Value = new decimal(new int[] {
            24,
            0,
            0,
            0});
            // 
            // _lblHours
            // 
            this._lblHours.AutoSize = true;
            this._lblHours.Location = new System.Drawing.Point(17, 250);
            this._lblHours.Name = "_lblHours";
            this._lblHours.Size = new System.Drawing.Size(137, 13);
            this._lblHours.TabIndex = 83;
            this._lblHours.Text = "Number of hours in archive:";
            // 
            // _lblEndTime
            // 
            this._lblEndTime.AutoSize = true;
            this._lblEndTime.Location = new System.Drawing.Point(17, 286);
            this._lblEndTime.Name = "_lblEndTime";
            this._lblEndTime.Size = new System.Drawing.Size(89, 13);
            this._lblEndTime.TabIndex = 82;
            this._lblEndTime.Text = "Archive end time:";
            // 
            // _lblDrive
            // 
            this._lblDrive.Location = new System.Drawing.Point(17, 126);
            this._lblDrive.Name = "_lblDrive";
            this._lblDrive.Size = new System.Drawing.Size(280, 14);
            this._lblDrive.TabIndex = 81;
            this._lblDrive.Text = "Select the drive to which the archives will be created: ";
            // 
            // _txtPassword
            // 
            this._txtPassword.Location = new System.Drawing.Point(111, 89);
            this._txtPassword.Name = "_txtPassword";
            this._txtPassword.PasswordChar = '*';
            this._txtPassword.Size = new System.Drawing.Size(171, 20);
            this._txtPassword.TabIndex = 7;
            this._txtPassword.TextChanged += new System.EventHandler(this.OnChanged);
            // 
            // _txtUserName
            // 
            this._txtUserName.Location = new System.Drawing.Point(111, 49);
            this._txtUserName.Name = "_txtUserName";
            this._txtUserName.Size = new System.Drawing.Size(171, 20);
            this._txtUserName.TabIndex = 6;
            this._txtUserName.TextChanged += new System.EventHandler(this.OnChanged);
            // 
            // _lblPassword
            // 
            this._lblPassword.AutoSize = true;
            this._lblPassword.Location = new System.Drawing.Point(49, 89);
            this._lblPassword.Name = "_lblPassword";
            this._lblPassword.Size = new System.Drawing.Size(56, 13);
            this._lblPassword.TabIndex = 5;
            this._lblPassword.Text = "Password:";
            // 
            // _lblUserName
            // 
            this._lblUserName.AutoSize = true;
            this._lblUserName.Location = new System.Drawing.Point(42, 52);
            this._lblUserName.Name = "_lblUserName";
            this._lblUserName.Size = new System.Drawing.Size(63, 13);
            this._lblUserName.TabIndex = 4;
            this._lblUserName.Text = "User Name:";
            // 
            // _lblCredentials
            // 
            this._lblCredentials.AutoSize = true;
            this._lblCredentials.Location = new System.Drawing.Point(17, 24);
            this._lblCredentials.Name = "_lblCredentials";
            this._lblCredentials.Size = new System.Drawing.Size(162, 13);
            this._lblCredentials.TabIndex = 0;
            this._lblCredentials.Text = "Please provide admin credentials";
            // 
            // _chkAutoStart
            // 
            this._chkAutoStart.AutoSize = true;
            this._chkAutoStart.Checked = true;
            this._chkAutoStart.CheckState = System.Windows.Forms.CheckState.Checked;
            this._chkAutoStart.Location = new System.Drawing.Point(12, 12);
            this._chkAutoStart.Name = "_chkAutoStart";
            this._chkAutoStart.Size = new System.Drawing.Size(141, 17);
            this._chkAutoStart.TabIndex = 86;
            this._chkAutoStart.Text = "Autostart on next launch";
            this._chkAutoStart.UseVisualStyleBackColor = true;
            this._chkAutoStart.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
            // 
            // _pbProgress
            // 
            this._pbProgress.Location = new System.Drawing.Point(8, 429);
            this._pbProgress.Name = "_pbProgress";
            this._pbProgress.Size = new System.Drawing.Size(315, 23);
            this._pbProgress.Step = 1;
            this._pbProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this._pbProgress.TabIndex = 84;
            // 
            // _timer
            // 
            this._timer.Interval = 30000;
            this._timer.Tick += new System.EventHandler(this.OnTimer);
            // 
            // _lblAutoStartExpl
            // 
            this._lblAutoStartExpl.AutoSize = true;
            this._lblAutoStartExpl.Location = new System.Drawing.Point(29, 32);
            this._lblAutoStartExpl.Name = "_lblAutoStartExpl";
            this._lblAutoStartExpl.Size = new System.Drawing.Size(182, 13);
            this._lblAutoStartExpl.TabIndex = 86;
            this._lblAutoStartExpl.Text = "Uncheck to edit an existing schedule";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(17, 140);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(286, 32);
            this.label1.TabIndex = 86;
            this.label1.Text = "- Only drives that are seen by ValnebexNet are listed                - Make sure that yo" +
    "u have sufficient space for your needs";
            // 
            // _lblSelDrive
            // 
            this._lblSelDrive.AutoSize = true;
            this._lblSelDrive.Location = new System.Drawing.Point(17, 178);
            this._lblSelDrive.Name = "_lblSelDrive";
            this._lblSelDrive.Size = new System.Drawing.Size(86, 13);
            this._lblSelDrive.TabIndex = 87;
            this._lblSelDrive.Text = "Avaliable Drives:";
            // 
            // _lblTimeExpl
            // 
            this._lblTimeExpl.Location = new System.Drawing.Point(17, 212);
            this._lblTimeExpl.Name = "_lblTimeExpl";
            this._lblTimeExpl.Size = new System.Drawing.Size(293, 27);
            this._lblTimeExpl.TabIndex = 88;
            this._lblTimeExpl.Text = "Archive will be created for the number of hours selected prior to the end time. By" +
    " default the 24 hours prior to midnight";
            // 
            // _lblSaveExpl
            // 
            this._lblSaveExpl.Location = new System.Drawing.Point(17, 307);
            this._lblSaveExpl.Name = "_lblSaveExpl";
            this._lblSaveExpl.Size = new System.Drawing.Size(274, 27);
            this._lblSaveExpl.TabIndex = 89;
            this._lblSaveExpl.Text = "Saving a schedule will close this window. Remember to create a macro to run the Au" +
    "toArchiver.";
            // 
            // AutoArchiverForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(328, 523);
            this.Controls.Add(this._lblAutoStartExpl);
            this.Controls.Add(this._pbProgress);
            this.Controls.Add(this._chkAutoStart);
            this.Controls.Add(this._gbSettings);
            this.Controls.Add(this._btnAbort);
            this.Controls.Add(this._lbDevices);
            this.Controls.Add(this._btnArchive);
            this.Controls.Add(this._statusStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoArchiverForm";
            this.Text = "AutoArchiver";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.Load += new System.EventHandler(this.OnFormLoad);
            this._gbSettings.ResumeLayout(false);
            this._gbSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtHours)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button _btnArchive;
        private System.Windows.Forms.StatusStrip _statusStrip;
        private System.Windows.Forms.ListBox _lbDevices;
        private System.Windows.Forms.ComboBox _cbDrives;
        private System.Windows.Forms.DateTimePicker _dateTimePicker;
        private System.Windows.Forms.Button _btnAbort;
        private System.Windows.Forms.GroupBox _gbSettings;
        private System.Windows.Forms.Label _lblCredentials;
        private System.Windows.Forms.Button _btnSaveAndExit;
        private System.Windows.Forms.CheckBox _chkAutoStart;
        private System.Windows.Forms.NumericUpDown _txtHours;
        private System.Windows.Forms.Label _lblHours;
        private System.Windows.Forms.Label _lblEndTime;
        private System.Windows.Forms.Label _lblDrive;
        private System.Windows.Forms.TextBox _txtPassword;
        private System.Windows.Forms.TextBox _txtUserName;
        private System.Windows.Forms.Label _lblPassword;
        private System.Windows.Forms.Label _lblUserName;
        private System.Windows.Forms.ProgressBar _pbProgress;
        private System.Windows.Forms.Timer _timer;
        private System.Windows.Forms.Label _lblAutoStartExpl;
        private System.Windows.Forms.Label _lblSaveExpl;
        private System.Windows.Forms.Label _lblTimeExpl;
        private System.Windows.Forms.Label _lblSelDrive;
        private System.Windows.Forms.Label label1;
    }
}
