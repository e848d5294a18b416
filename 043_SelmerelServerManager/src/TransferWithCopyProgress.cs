/*
 * Copies the local source files of a single transfer setting or a batch into a server staging
 * directory, one file at a time, and logs each outcome before starting the transfer job. Assigning
 * Job sets Setting or Batch, and either one fills the list of settings to copy. StartCopy then
 * starts a chain in which each CopyEnded from the progress control copies the next entry. The
 * chain stops when the list is done or a copy ends in any state other than Completed. Each staged
 * file replaces its setting's source path, and the job starts only if the last copy ended
 * Completed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
    public class TransferWithCopyProgress : BaseUserControl
    {
        public string FilePath;
        private TransferBatch _Batch;
        /// <summary>
        /// Starts at -1 so the first CopyNext moves to index 0; it then names the entry of
        /// _SettingsForSourceFileCopy being copied.
        /// </summary>
        private int _CurrentIndex = -1;
        /// <summary>
        /// Set when the IDE form closes or a copy ends in any state other than Completed; once set,
        /// CopyNext starts no further copy.
        /// </summary>
        private bool _Cancelled;
        private Job _Job;
        private TransferSetting _Setting;
        /// <summary>
        /// The settings whose source files are staged, in copy order: one entry for a single
        /// Setting, or whatever the batch returns.
        /// </summary>
        private TransferSetting[] _SettingsForSourceFileCopy;
        private string _StagingDirectory;
        private IContainer components;
        private FileCopyProgress fileCopyProgress;
        private TransferTraceControl logControl;

        public TransferWithCopyProgress() {
            InitializeComponent();

            fileCopyProgress.CopyEnded += fileCopyProgress_CopyEnded;
            IdeManager.Instance.FormClosing += Instance_FormClosing;
        }

        /// <summary>
        ///     Indicates if user clicks Cancel button to avoid starting the job if the current instance is hidden
        /// </summary>
        public bool Cancelled => _Cancelled;

        public event EventHandler<EventArgs> CopyEnded;

        /// <summary>
        ///     Sets the setting
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public TransferSetting Setting {
            get => _Setting;
            set {
                _Setting = value;
                // A single setting gets a one-element copy list, which replaces any list built
                // from a batch.
                _SettingsForSourceFileCopy = new[] { _Setting };
            }
        }

        /// <summary>
        ///     Sets the job
        /// </summary>
        public Job Job {
            get => _Job;
            set {
                _Job = value;
                // A TransferObject that is neither kind leaves Setting and Batch unchanged.
                if (_Job.TransferObject is TransferSetting _setting) {
                    Setting = _setting;
                } else {
                    if (_Job.TransferObject is TransferBatch _batch) Batch = _batch;
                }
            }
        }

        /// <summary>
        ///     Sets the batch
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public TransferBatch Batch {
            get => _Batch;
            set {
                _Batch = value;
                _SettingsForSourceFileCopy = value.GetSettingsWithLocalSourceFiles();
            }
        }

        private void Instance_FormClosing(object sender, CancelEventArgs e) {
            _Cancelled = true;
        }

        /// <summary>
        /// Example with three entries: after index 0 and index 1 complete, 0+1&lt;3 and 1+1&lt;3,
        /// so the next file is copied. After index 2, 2+1&lt;3 fails and ProcessCopyEnded runs.
        /// </summary>
        private void fileCopyProgress_CopyEnded(object sender, EventArgs e) {
            // Any state other than Completed ends the whole sequence and still goes through
            // ProcessCopyEnded, which then does not start the job.
            if (fileCopyProgress.CopyState != CopyState.Completed) {
                _Cancelled = true;
                ProcessCopyEnded();
            } else {
                if (_CurrentIndex + 1 < _SettingsForSourceFileCopy.Length)
                {
                    // Logs the file just copied before CopyNext replaces
                    // fileCopyProgress.FileCopy, whose source path the message reads.
                    WriteLogMessage();
                    CopyNext();
                }
                else
                {
                    ProcessCopyEnded();
                }
            }
        }

        /// <summary>
        /// CopyEnded is raised for every ending, including errors and cancels. A non-null Setting
        /// selects a single transfer, and otherwise the batch is started.
        /// </summary>
        private void ProcessCopyEnded() {
            WriteLogMessage();
            CopyEnded?.Invoke(this, EventArgs.Empty);

            if (fileCopyProgress.CopyState != CopyState.Completed) return;

            if (Setting != null) {
                StartTransfer();
            } else {
                StartBatch();
            }
        }

        private void StartBatch() {
            try {
                // A start failure is written to the log instead of escaping the copy-ended
                // handler.
                Job.SetObject(Batch);
                TransferStarter.StartAndMonitor(Job);
            } catch (Exception _ex) {
                logControl.AddLine(string.Format(Strings.ErrorStartingJob_P0, _ex.Message), TraceSeverity.Error);
            }
        }

        private void StartTransfer() {
            try {
                Job.SetObject(Setting);
                TransferStarter.StartAndMonitor(Job);
            } catch (Exception _ex) {
                logControl.AddLine(string.Format(Strings.ErrorStartingJob_P0, _ex.Message), TraceSeverity.Error);
            }
        }

        private void WriteLogMessage() {
            if (fileCopyProgress.CopyState == CopyState.Canceled) {
                logControl.AddLine(Strings.CopyTerminatedByUser_TransferNotStarted, TraceSeverity.Error);
            } else if (fileCopyProgress.CopyState == CopyState.Error) {
                logControl.AddLine(string.Format(Strings.CopyTerminatedDueToError_P0, fileCopyProgress.ErrorInfo.Message),
                    TraceSeverity.Error);
            } else {
                logControl.AddLine(string.Format(Strings.FileP0CopiedToStagingDirectory,
                    fileCopyProgress.FileCopy.SourceFilePath), TraceSeverity.Info);
            }
        }

        /// <summary>
        /// Job, Setting or Batch must be set first, because CopyNext reads the copy list. The
        /// staging directory is kept for every later copy.
        /// </summary>
        public void StartCopy(string stagingDirectory) {
            _StagingDirectory = stagingDirectory;
            logControl.AddLine(string.Format(Strings.CopyingSourceFilesToServerStagingDirectoryP0, stagingDirectory),
                TraceSeverity.Info);
            CopyNext();
        }

        private void CopyNext() {
            if (Cancelled) return;

            _CurrentIndex++;

            // Past the end nothing is copied and CopyEnded is not raised again, so an empty list
            // starts no job.
            if (_SettingsForSourceFileCopy.Length > _CurrentIndex)
                CopyFile(_SettingsForSourceFileCopy[_CurrentIndex], _StagingDirectory);
        }

        private void CopyFile(TransferSetting setting, string stagingDirectory) {
            var _fileLayout = setting.Source as FileLayout;
            var _tempFilePath = BuildTempFilePath(setting, stagingDirectory);
            // This runs before the copy so that later batch settings reading the same file are
            // pointed at the same staged copy.
            SetFileNameForSubsequentSettingsWithSameSource(setting, _tempFilePath);

            CopyFile(_fileLayout.ReaderOptions.FilePathResolved.UncPath, _tempFilePath);

            // From here the reader uses the staged copy in place of the original path and deletes
            // that copy when done.
            _fileLayout.ReaderOptions.DeleteFileWhenDone = true;
            _fileLayout.ReaderOptions.FilePathResolved.SetPath(_tempFilePath);
        }

        private void SetFileNameForSubsequentSettingsWithSameSource(TransferSetting setting, string tempFilePath) {
            if (Batch == null || Batch.Settings.Count < 2) return;

            // Only settings after this one are redirected. UNC paths are compared
            // case-insensitively through ToUpper.
            for (var _i = Batch.Settings.IndexOf(setting) + 1; _i < Batch.Settings.Count; _i++) {
                var _layout = Batch.Settings[_i].Source as FileLayout;
                if (_layout != null && _layout.ReaderOptions.FilePathResolved.UncPath.ToUpper() ==
                    ((FileLayout)setting.Source).ReaderOptions.FilePathResolved.UncPath.ToUpper())
                    _layout.ReaderOptions.FilePathResolved.SetPath(tempFilePath);
            }
        }

        private void CopyFile(string source, string destination) {
            var _FileCopy = new FileCopy(source, destination);

            // This is assigned before Start so the progress control holds this copy when it ends
            // and when WriteLogMessage reads it.
            fileCopyProgress.FileCopy = _FileCopy;

            _FileCopy.Start();
        }

        /// <summary>
        /// Appends the current tick count to the file name, so stagings made at different times get
        /// different names. For example, sales.csv at 638000000000000000 ticks becomes
        /// sales638000000000000000.csv in the staging directory.
        /// </summary>
        private string BuildTempFilePath(TransferSetting setting, string stagingDirectory) {
            var _filePath = ((FileLayout)setting.Source).ReaderOptions.FilePathResolved.UncPath;
            var _replacedFilePath = Selmerel.Core.FilePath.GetFileNameWithoutExtension(_filePath);

            _replacedFilePath += DateTime.Now.Ticks;

            var fileExtension = Selmerel.Core.FilePath.GetExtension(_filePath);

            return Selmerel.Core.FilePath.Combine(stagingDirectory, _replacedFilePath + fileExtension);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            fileCopyProgress = new FileCopyProgress();
            logControl = new TransferTraceControl();
            SuspendLayout();
            // 
            // fileCopyProgress
            // 
            fileCopyProgress.AllowSkinning = true;
            fileCopyProgress.ApplyControlFormatting = false;
            fileCopyProgress.AutoScroll = true;
            fileCopyProgress.BackColor = Color.White;
            fileCopyProgress.Dock = DockStyle.Top;
            fileCopyProgress.ForeColor = Color.FromArgb(48, 48, 48);
            fileCopyProgress.Location = new Point(0, 0);
            fileCopyProgress.Margin = new Padding(6, 8, 6, 8);
            fileCopyProgress.Name = "fileCopyProgress";
            fileCopyProgress.Size = new Size(1268, 74);
            fileCopyProgress.TabIndex = 0;
            // 
            // logControl
            // 
            logControl.AllowSkinning = true;
            logControl.ApplyControlFormatting = false;
            logControl.AutoScroll = true;
            logControl.BackColor = Color.White;
            logControl.Dock = DockStyle.Fill;
            logControl.ForeColor = Color.FromArgb(48, 48, 48);
            logControl.Location = new Point(0, 74);
            logControl.Margin = new Padding(8, 8, 8, 8);
            logControl.Name = "logControl";
            logControl.Size = new Size(1268, 380);
            logControl.TabIndex = 2;
            // 
            // TransferWithCopyProgress
            // 
            AutoScaleDimensions = new SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(logControl);
            Controls.Add(fileCopyProgress);
            ForeColor = Color.FromArgb(48, 48, 48);
            Margin = new Padding(4, 5, 4, 5);
            Name = "TransferWithCopyProgress";
            Size = new Size(1268, 454);
            ResumeLayout(false);
        }
    }
}
