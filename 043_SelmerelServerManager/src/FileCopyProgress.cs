/*
 * A WinForms control that shows the progress of one file copy object by polling it once a second.
 * Assigning FileCopy starts the timer. Each tick refreshes the progress bar, the description and
 * the time and percent labels. Once the copy leaves the Running state, the timer stops and
 * CopyEnded is raised. The Stop button and the IDE's FormClosing event both cancel a running copy,
 * but only the button raises CopyCancelled. CopyState and ErrorInfo read straight through
 * _FileCopy, so FileCopy must be set before either is read.
 */
using System;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using System.ComponentModel;
using System.Drawing;
using Selmerel.Core;
using AllFileCopy = Selmerel.Core.FileCopy;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class FileCopyProgress : BaseUserControl
	{
		#region Private fields

		private readonly Timer _Timer;
		private AllFileCopy _FileCopy;

		private IContainer components;
		private Panel panel1;
		private Label labelDescription;
		private ProgressBar progressBarFileCopy;
		private Button buttonStop;
		private Label labelTimeLeft;
		private Label labelPercentComplete;

		/// <summary>
		/// Binary thresholds for GetSize: kb is 1024, mb is 1024², gb is 1024³.
		/// </summary>
		private readonly long gb = 1073741824;
		private readonly long kb = 1024;
		private readonly long mb = 1048576;

		#endregion Private fields

		#region Constructors and Destructors

		public FileCopyProgress()
		{
			this.InitializeComponent();
			_Timer = new Timer();
			_Timer.Interval = 1000;
			_Timer.Tick += new EventHandler(_Timer_Tick);
			buttonStop.Click += new EventHandler(buttonStop_Click);
			// The control subscribes to the IDE singleton so that a running copy is cancelled when
			// the IDE form closes; the handler never sets e.Cancel, so closing goes ahead.
			Selmerel.IDE.IdeManager.Instance.FormClosing += new EventHandler<CancelEventArgs>(Instance_FormClosing);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion Constructors and Destructors

		#region Public Properties

		[Browsable(false)]
		public CopyState CopyState { get { return _FileCopy.State; } }

		[Browsable(false)]
		public ErrorInfo ErrorInfo { get { return _FileCopy.ErrorInfo; } }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AllFileCopy FileCopy
		{
			get { return _FileCopy; }
			// Each assignment restarts polling for the new object; a null value is accepted, and
			// ticks then do nothing.
			set
			{
				_FileCopy = value;
				_Timer.Start();
			}
		}
		#endregion

		#region IDE events

		private void Instance_FormClosing(object sender, CancelEventArgs e)
		{
			var fileCopy = this.FileCopy;
			if (fileCopy != null && fileCopy.State == CopyState.Running)
			{
				FileCopy.Cancel();
			}
		}

		#endregion IDE events

		#region Events

		public event EventHandler<EventArgs> CopyCancelled;

		public event EventHandler<EventArgs> CopyEnded;

		#endregion Events

		#region Event Handling
		/// <summary>
		/// CopyCancelled is raised even when there is no copy or it has already finished; only the
		/// Cancel call depends on the Running state.
		/// </summary>
		private void buttonStop_Click(object sender, EventArgs e)
		{
			var copy = _FileCopy;
			if (copy != null && copy.State == CopyState.Running)
			{
				_FileCopy.Cancel();
			}
			if (CopyCancelled != null)
				CopyCancelled(this, EventArgs.Empty);
		}

		private void _Timer_Tick(object sender, EventArgs e)
		{
			// State None means the copy has not started yet, so the tick skips updating but the
			// timer keeps running.
			if (_FileCopy == null || _FileCopy.State == CopyState.None) return;

			UpdateValues();

			// UpdateValues runs before this check, so the final Completed, Canceled or Error text
			// is shown before polling stops.
			if (_FileCopy.State != CopyState.Running)
			{
				_Timer.Stop();
				if (CopyEnded != null)
					CopyEnded(this, EventArgs.Empty);
			}
			buttonStop.Visible = _FileCopy.State == CopyState.Running;
		}
		#endregion

		#region Private Methods
		private void UpdateValues()
		{
			UpdateProgressBar();
			DisplayDescription();
			DisplayTimeAndPercentRemaining();
		}
		private void UpdateProgressBar()
		{
			// ProgressBar.Value keeps its default 0–100 range here, and WinForms throws
			// ArgumentOutOfRangeException for a value outside the bar's range.
			this.progressBarFileCopy.Value = this.FileCopy.PercentCopied;
		}
		private void DisplayDescription()
		{
			if (FileCopy.State == CopyState.Canceled)
			{
				this.labelDescription.Text = "Copy was cancelled by user.";
			}
			else if (FileCopy.State == CopyState.Error)
			{
				this.labelDescription.Text = String.Format("Terminated with error. {0}", FileCopy.ErrorInfo.Message);
			}
			else if (FileCopy.State == CopyState.Completed)
			{
				this.labelDescription.Text = String.Format("Copy completed.");
			}
			else
			{
				string fileName = FilePath.GetFileName(FileCopy.SourceFilePath);
				string folderName = FilePath.GetDirectoryName(FileCopy.DestinationFilePath, true);
				string displayFolderName = Common.GetShortDisplayFileName(folderName, 50);
				// The format puts the size placeholder {2} before {1}, so the text reads: source
				// path, size in brackets, then destination folder.
				this.labelDescription.Text = String.Format("Copying {0} ({2}) to {1}", FileCopy.SourceFilePath, folderName, GetSize(FileCopy.SourceLength));
			}
		}
		/// <summary>
		/// Size is picked by the largest threshold it does not reach: 1023 gives "1023 bytes", 1536
		/// gives 1536/1024 = "1.5 KB", and 3221225472 gives "3.00 GB"; negative values fall into
		/// the bytes branch.
		/// </summary>
		public string GetSize(long size)
		{
			if (size < kb)
				return string.Format("{0} bytes", size);
			if (size < mb)
				return string.Format("{0:F1} KB", ((double)size / kb));
			if (size < gb)
				return string.Format("{0:F1} MB", ((double)size / mb));
			return string.Format("{0:F2} GB", ((double)size / gb));
		}
		private void DisplayTimeAndPercentRemaining()
		{
			var timeSpan = FileCopy.TimeRemaining;
			var percentCopied = this.FileCopy.PercentCopied;
			string strTimeRemaining = string.Empty;
			// The days prefix appears only when the remaining time is at least one day. For
			// example, 1 day 2 h 3 m 4 s becomes "1 days 02:03:04".
			if (timeSpan.Days > 0)
			{
				strTimeRemaining = strTimeRemaining + string.Format("{0} days ", timeSpan.Days);
			}
			strTimeRemaining = strTimeRemaining + string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

			this.labelTimeLeft.Text = strTimeRemaining;
			this.labelPercentComplete.Text = String.Format("{0}%", percentCopied);
		}
		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.panel1 = new Panel();
			this.labelTimeLeft = new Label();
			this.labelPercentComplete = new Label();
			this.buttonStop = new Button();
			this.labelDescription = new Label();
			this.progressBarFileCopy = new ProgressBar();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = SystemColors.Window;
			this.panel1.BorderStyle = BorderStyle.None;
			this.panel1.Controls.Add(this.labelTimeLeft);
			this.panel1.Controls.Add(this.labelPercentComplete);
			this.panel1.Controls.Add(this.buttonStop);
			this.panel1.Controls.Add(this.labelDescription);
			this.panel1.Controls.Add(this.progressBarFileCopy);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(856, 41);
			this.panel1.TabIndex = 0;
			// 
			// labelTimeLeft
			// 
			this.labelTimeLeft.BackColor = SystemColors.Window;
			this.labelTimeLeft.BorderStyle = BorderStyle.Fixed3D;
			this.labelTimeLeft.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.labelTimeLeft.ForeColor = Color.Green;
			this.labelTimeLeft.Location = new Point(247, 9);
			this.labelTimeLeft.Name = "labelTimeLeft";
			this.labelTimeLeft.Size = new Size(131, 20);
			this.labelTimeLeft.TabIndex = 9;
			this.labelTimeLeft.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// labelPercentComplete
			// 
			this.labelPercentComplete.BackColor = SystemColors.Window;
			this.labelPercentComplete.BorderStyle = BorderStyle.Fixed3D;
			this.labelPercentComplete.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.labelPercentComplete.ForeColor = Color.Green;
			this.labelPercentComplete.Location = new Point(197, 9);
			this.labelPercentComplete.Name = "labelPercentComplete";
			this.labelPercentComplete.Size = new Size(44, 20);
			this.labelPercentComplete.TabIndex = 8;
			this.labelPercentComplete.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// buttonStop
			// 
			this.buttonStop.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.buttonStop.BackColor = SystemColors.Window;
			this.buttonStop.Location = new Point(798, 5);
			this.buttonStop.Name = "buttonStop";
			this.buttonStop.Size = new Size(53, 23);
			this.buttonStop.TabIndex = 7;
			this.buttonStop.Text = "Stop";
			this.buttonStop.UseVisualStyleBackColor = false;
			// 
			// labelDescription
			// 
			this.labelDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.labelDescription.BackColor = SystemColors.Window;
			this.labelDescription.BorderStyle = BorderStyle.Fixed3D;
			this.labelDescription.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.labelDescription.ForeColor = Color.Green;
			this.labelDescription.Location = new Point(396, 8);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new Size(397, 20);
			this.labelDescription.TabIndex = 6;
			this.labelDescription.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// progressBarFileCopy
			// 
			this.progressBarFileCopy.BackColor = SystemColors.Window;
			this.progressBarFileCopy.Location = new Point(3, 6);
			this.progressBarFileCopy.Name = "progressBarFileCopy";
			this.progressBarFileCopy.Size = new Size(189, 23);
			this.progressBarFileCopy.Step = 1;
			this.progressBarFileCopy.Style = ProgressBarStyle.Continuous;
			this.progressBarFileCopy.TabIndex = 5;
			// 
			// FileCopyProgress
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Name = "FileCopyProgress";
			this.Size = new Size(856, 41);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
