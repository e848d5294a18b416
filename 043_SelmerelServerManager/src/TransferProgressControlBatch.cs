/*
 * A WinForms user control that shows the live progress of a batch transfer job. Assigning a
 * TransferMonitor subscribes the control to the monitor's update events and hands the monitor to
 * the embedded trace log. Each update is moved onto the UI thread with Invoke. The control then
 * reads the last child entry of the job's monitoring info and writes its row, time, rate and error
 * figures into the header labels and progressbar. The Stop button sends a cancel request through
 * the monitor.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class TransferProgressControlBatch : BaseUserControl, IJobMonitoringControl
    {
        /// <summary>
        /// Set only through the Monitor property; the Stop button's click handler reads it.
        /// </summary>
        private TransferMonitor _Monitor;
        /// <summary>
        /// A second progress bar built in code, separate from the designer's progressBar1. It
        /// starts hidden and only PerformSetForTransfer makes it visible.
        /// </summary>
        private TransferProgressBar _ProgressBar;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private TransferTraceControl logControlTransfer;
        private System.Windows.Forms.Label labelErrors;
        private System.Windows.Forms.Label labelTotalRecords;
        private System.Windows.Forms.Label labelElapsedTime;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.Label labelRecordsPerSecond;
        private TransferProgressBar progressBar1;

        public TransferProgressControlBatch()
        {
            InitializeComponent();
            // When DesignMode is true, the runtime progress bar is not created and the Stop button
            // keeps its designer visibility.
            if (DesignMode)
                return;
            CreateProgressBar();
            buttonStop.Visible = false;
        }

        private TransferProgressBar ProgressBar
        {
            get { return _ProgressBar; }
        }
        
        #region IJobMonitoringControl Members

        [System.ComponentModel.Browsable(false)]
        public TransferMonitor Monitor
        {
            get { return _Monitor; }
            // A non-null monitor is subscribed for both the status labels and the trace log.
            // Assigning null only clears the stored reference.
            set
            {
                _Monitor = value;
                if (value != null)
                    Subscribe(value);
            }
        }

        public void RefreshStatus()
        {
        }
        #endregion

        /// <summary>
        /// Places the bar where labelMessage sits, at a fixed 200 by 20 size, and adds it to the
        /// control itself rather than to panel1.
        /// </summary>
        private void CreateProgressBar()
        {
            _ProgressBar = new TransferProgressBar();
            ProgressBar.Left = labelMessage.Left;
            ProgressBar.Top = labelMessage.Top;
            ProgressBar.Height = 20;
            ProgressBar.Width = 200;
            ProgressBar.Visible = false;

            Controls.Add(ProgressBar);
        }

        internal void Subscribe(TransferMonitor transferMonitor)
        {
            transferMonitor.TransferMonitoringUpdate += TransferMonitoringUpdate;
            logControlTransfer.Subscribe(transferMonitor);
        }

        /// <summary>
        /// Delegate type for the Invoke call in SetMessageText, which moves the label write onto
        /// the UI thread.
        /// </summary>
        private delegate void SetTextValueDelegate(string value);

        private void SetMessageText(string value)
        {
            if (InvokeRequired)
            {
                Invoke(new SetTextValueDelegate(PerformSetMessageText),new object[] { value});
                return;
            }
            PerformSetMessageText(value);
        }

        private void PerformSetMessageText(string value)
        {
            labelMessage.Text = value;
        }

        /// <summary>
        /// Updates that carry no monitoring info are dropped, so the labels keep their last values.
        /// </summary>
        private void TransferMonitoringUpdate(object sender, TransferMonitorEventArgs args)
        {
            if (args.MonitoringInfo != null)
                RefreshView(args.MonitoringInfo);
        }

        private delegate void MonitoringDelegate(IJobMonitoringInfo info);

        /// <summary>
        /// Monitor events can be raised off the UI thread. Invoke blocks until PerformRefreshView
        /// has run on the control's thread.
        /// </summary>
        private void RefreshView(IJobMonitoringInfo info)
        {
            if (InvokeRequired)
            {
                Invoke(new MonitoringDelegate(PerformRefreshView), new object[] { info });
                return;
            }
            PerformRefreshView(info);
        }

        private void PerformRefreshView(IJobMonitoringInfo info)
        {
            // Info of any other implementation is ignored.
            if (!(info is JobMonitoringInfo)) return;

            var jobInfo = (JobMonitoringInfo)info;

            buttonStop.Visible = (jobInfo.IsProcessRunning) && (jobInfo.Status != JobStatus.Cancelling);
            
            progressBar1.Visible = jobInfo.IsProcessRunning;

            // With no child entries, only the Stop button and progress bar visibility are updated.
            // The figures keep their earlier text.
            if (jobInfo.ChildMonitoringInfos.Count == 0)
                return;

            // Only the newest child is shown; with three children, index 2 is read.
            var monitoringInfo = jobInfo.ChildMonitoringInfos[jobInfo.ChildMonitoringInfos.Count - 1];

            var monitorContainer = new MonitorContainer();

            labelTotalRecords.Text = monitorContainer.GetText(monitoringInfo, MonitoringInfoType.TotalRows);
            labelElapsedTime.Text = monitorContainer.GetText(monitoringInfo, MonitoringInfoType.ElapsedTime);

            // While cancelling, the rate label shows the terminating text instead of a rate with
            // the per-second suffix.
            if (jobInfo.Status != JobStatus.Cancelling)
                labelRecordsPerSecond.Text = monitorContainer.GetText(monitoringInfo, MonitoringInfoType.RowsPerSecond) + Localizable.Strings.Second;
            else
                labelRecordsPerSecond.Text = Localizable.Strings.Terminating;

            labelErrors.Text = monitorContainer.GetText(monitoringInfo, MonitoringInfoType.TotalErrors);

            progressBar1.Update(monitoringInfo);
        }


        private void SetForTransfer(IJobMonitoringInfo info)
        {
            if (InvokeRequired)
            {
                Invoke(new MonitoringDelegate(PerformSetForTransfer), new object[] { info });
                return;
            }
            PerformSetForTransfer(info);
            RefreshView(info);
        }

        /// <summary>
        /// Shows the runtime progress bar and the Stop button, then refreshes the figures from the
        /// same info.
        /// </summary>
        private void PerformSetForTransfer(IJobMonitoringInfo info)
        {
            ProgressBar.Visible = true;
            buttonStop.Visible = true;
            RefreshView(info);
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            // When no monitor is assigned, the click does nothing.
            Monitor?.CancelCommand();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            buttonStop.Text = Localizable.Controls.TransferProgressControlBatch_buttonStop_Text;
        }

        public bool ShowingActionLevelDetails()
        {
            // Always reports true; the control has no branch that hides action-level details.
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// panel1 is added after the Fill-docked log control, so it takes the top 31-pixel strip
        /// first and the log fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelRecordsPerSecond = new System.Windows.Forms.Label();
            this.labelMessage = new System.Windows.Forms.Label();
            this.buttonStop = new System.Windows.Forms.Button();
            this.labelElapsedTime = new System.Windows.Forms.Label();
            this.labelErrors = new System.Windows.Forms.Label();
            this.labelTotalRecords = new System.Windows.Forms.Label();
            this.logControlTransfer = new TransferTraceControl();
            this.progressBar1 = new TransferProgressBar();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.panel1.Controls.Add(this.progressBar1);
            this.panel1.Controls.Add(this.labelRecordsPerSecond);
            this.panel1.Controls.Add(this.labelMessage);
            this.panel1.Controls.Add(this.buttonStop);
            this.panel1.Controls.Add(this.labelElapsedTime);
            this.panel1.Controls.Add(this.labelErrors);
            this.panel1.Controls.Add(this.labelTotalRecords);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(742, 31);
            this.panel1.TabIndex = 0;
            // 
            // labelRecordsPerSecond
            // 
            this.labelRecordsPerSecond.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelRecordsPerSecond.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRecordsPerSecond.Location = new System.Drawing.Point(256, 5);
            this.labelRecordsPerSecond.Name = "labelRecordsPerSecond";
            this.labelRecordsPerSecond.Size = new System.Drawing.Size(119, 20);
            this.labelRecordsPerSecond.TabIndex = 14;
            this.labelRecordsPerSecond.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelMessage
            // 
            this.labelMessage.AutoSize = true;
            this.labelMessage.Location = new System.Drawing.Point(71, 52);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(0, 13);
            this.labelMessage.TabIndex = 10;
            // 
            // buttonStop
            // 
            this.buttonStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonStop.Location = new System.Drawing.Point(661, 5);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(75, 23);
            this.buttonStop.TabIndex = 8;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // labelElapsedTime
            // 
            this.labelElapsedTime.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelElapsedTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelElapsedTime.Location = new System.Drawing.Point(170, 5);
            this.labelElapsedTime.Name = "labelElapsedTime";
            this.labelElapsedTime.Size = new System.Drawing.Size(84, 20);
            this.labelElapsedTime.TabIndex = 7;
            this.labelElapsedTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelErrors
            // 
            this.labelErrors.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelErrors.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelErrors.ForeColor = System.Drawing.Color.Red;
            this.labelErrors.Location = new System.Drawing.Point(88, 5);
            this.labelErrors.Name = "labelErrors";
            this.labelErrors.Size = new System.Drawing.Size(84, 20);
            this.labelErrors.TabIndex = 5;
            this.labelErrors.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelTotalRecords
            // 
            this.labelTotalRecords.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelTotalRecords.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTotalRecords.ForeColor = System.Drawing.Color.Green;
            this.labelTotalRecords.Location = new System.Drawing.Point(4, 5);
            this.labelTotalRecords.Name = "labelTotalRecords";
            this.labelTotalRecords.Size = new System.Drawing.Size(84, 20);
            this.labelTotalRecords.TabIndex = 3;
            this.labelTotalRecords.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // logControlTransfer
            // 
            this.logControlTransfer.AllowSkinning = true;
            this.logControlTransfer.BackColor = System.Drawing.SystemColors.Window;
            this.logControlTransfer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logControlTransfer.Location = new System.Drawing.Point(0, 31);
            this.logControlTransfer.Margin = new System.Windows.Forms.Padding(5);
            this.logControlTransfer.Name = "logControlTransfer";
            this.logControlTransfer.Size = new System.Drawing.Size(742, 255);
            this.logControlTransfer.TabIndex = 1;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(405, 3);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(223, 22);
            this.progressBar1.TabIndex = 15;
            // 
            // TransferProgressControlBatch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.logControlTransfer);
            this.Controls.Add(this.panel1);
            this.helpProvider.SetHelpKeyword(this, "Transfer_Progress.htm");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "TransferProgressControlBatch";
            this.Size = new System.Drawing.Size(742, 286);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
