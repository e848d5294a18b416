/*
 * Implements a schedule editor that binds a file-drop schedule to the controls of this user
 * control, copying each user edit straight into the held RunOnFileDropSchedule. Assigning the
 * Schedule property calls RefreshView, which pushes every schedule value into the controls while
 * the _Refreshing flag is set, so the change handlers don't write those values back.
 * SetControlState and HandleEnablingOfProcessExistingFiles then derive which controls are enabled
 * from the schedule's current values. IsShowingTransfer has to be set before Schedule is assigned,
 * because RefreshView reads it to decide whether the transfer-path and source-action groups are
 * shown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public partial class RunOnFileDropScheduleControl : BaseUserControl, IScheduleControl
	{
		/// <summary>
		/// The schedule being edited; it starts as a fresh instance and is replaced when Schedule
		/// is assigned, and the handlers write into whichever instance is held at the time.
		/// </summary>
		RunOnFileDropSchedule _Schedule = new RunOnFileDropSchedule();
		/// <summary>
		/// True while control values are being set from code, either during RefreshView or inside
		/// SetControlState; most handlers return early while it is set.
		/// </summary>
		bool _Refreshing;

		public RunOnFileDropScheduleControl()
		{
			InitializeComponent();

			// The rename, process-existing-files and two append checkboxes already get their
			// handlers in InitializeComponent, so they are not attached again here.
			filePathTextBoxAndButtonControl1.FilePathChanged += filePathTextBoxAndButtonControl1_FilePathChanged;
			textBoxFileFilter.TextChanged += textBoxFileFilter_TextChanged;
			checkBoxWatchSubdirectories.CheckedChanged += checkBoxWatchSubdirectories_CheckedChanged;
			checkBoxSetDroppedFileAsSource.CheckedChanged += checkBoxSetDroppedFileAsSource_CheckedChanged;
			checkBoxBuildDestinationFilePath.CheckedChanged += checkBoxBuildDestinationFilePath_CheckedChanged;
			textBoxDestinationDirectory.TextChanged += textBoxDestinationDirectory_TextChanged;
			buttonDestinationDirectory.Click += buttonDestinationDirectory_Click;
			textBoxDestinationFileExtension.TextChanged += textBoxDestinationFileExtension_TextChanged;
			radioButtonNoAction.CheckedChanged += radioButtonNoAction_CheckedChanged;
			radioButtonRenameApendDateTime.CheckedChanged += radioButtonRenameApendDateTime_CheckedChanged;
			radioButtonRenameAppendJobId.CheckedChanged += radioButtonRenameAppendJobId_CheckedChanged;
			radioButtonDeleteFile.CheckedChanged += radioButtonDeleteFile_CheckedChanged;
			radioButtonMoveFile.CheckedChanged += radioButtonMoveFile_CheckedChanged;
			textBoxMoveDirectory.TextChanged += textBoxMoveDirectory_TextChanged;
			buttonMoveDirectory.Click += buttonMoveDirectory_Click;
			checkBoxUsePolling.CheckedChanged += checkBoxUsePolling_CheckedChanged;
			numericUpDownPollingInterval.ValueChanged += numericUpDownPollingInterval_ValueChanged;
			// Both the value and the text events of the polling interval write the same converted
			// Value into the schedule.
			numericUpDownPollingInterval.TextChanged += numericUpDownPollingInterval_TextChanged;
		}

		protected override void LocalizeStrings()
		{
			// The second block below assigns several of the same texts again, so its entries end
			// with the same values as the first block.
			base.LocalizeStrings();
			groupBoxDroppedFileName.Text = Localizable.Controls.RunOnFileDropScheduleControl_groupBoxDroppedFileName_Text;
			checkBoxProcessExistingFilesOnStartup.Text = Localizable.Controls.RunOnFileDropScheduleControl_checkBoxProcessExistingFilesOnStartup_Text;
            label4.Text = Localizable.Controls.RunOnFileDropScheduleControl_label4_Text;
			label3.Text = Localizable.Controls.RunOnFileDropScheduleControl_label3_Text;
			label2.Text = Localizable.Controls.RunOnFileDropScheduleControl_label2_Text;
			checkBoxUsePolling.Text = Localizable.Controls.RunOnFileDropScheduleControl_checkBoxUsePolling_Text;
			checkBoxWatchSubdirectories.Text = Localizable.Controls.RunOnFileDropScheduleControl_checkBoxWatchSubdirectories_Text;
			labelFileFilter.Text = Localizable.Controls.RunOnFileDropScheduleControl_labelFileFilter_Text;
			labelDirectoryToWatch.Text = Localizable.Controls.RunOnFileDropScheduleControl_labelDirectoryToWatch_Text;
			groupBoxTransferSetting.Text = Localizable.Controls.RunOnFileDropScheduleControl_groupBoxTransferSetting_Text;
			groupBox1.Text = Localizable.Controls.RunOnFileDropScheduleControl_groupBox1_Text;
			checkBoxRenameWithDateTime.Text = Localizable.Controls.RunOnFileDropScheduleControl_checkBoxRenameWithDateTime_Text;
			checkBoxRenameWithJobId.Text = Localizable.Controls.RunOnFileDropScheduleControl_checkBoxRenameWithJobId_Text;
			buttonMoveDirectory.Text = Localizable.Controls.RunOnFileDropScheduleControl_buttonMoveDirectory_Text;
			radioButtonMoveFile.Text = Localizable.Controls.RunOnFileDropScheduleControl_radioButtonMoveFile_Text;
			radioButtonDeleteFile.Text = Localizable.Controls.RunOnFileDropScheduleControl_radioButtonDeleteFile_Text;
			radioButtonRenameApendDateTime.Text = Localizable.Controls.RunOnFileDropScheduleControl_radioButtonRenameApendDateTime_Text;
			radioButtonRenameAppendJobId.Text = Localizable.Controls.RunOnFileDropScheduleControl_radioButtonRenameAppendJobId_Text;
			radioButtonNoAction.Text = Localizable.Controls.RunOnFileDropScheduleControl_radioButtonNoAction_Text;
			labelDestinationFileExtension.Text = Localizable.Controls.RunOnFileDropScheduleControl_labelDestinationFileExtension_Text;
			buttonDestinationDirectory.Text = Localizable.Controls.RunOnFileDropScheduleControl_buttonDestinationDirectory_Text;
			labelDestinationDirectory.Text = Localizable.Controls.RunOnFileDropScheduleControl_labelDestinationDirectory_Text;
			checkBoxBuildDestinationFilePath.Text = Localizable.Controls.RunOnFileDropScheduleControl_checkBoxBuildDestinationFilePath_Text;
			checkBoxSetDroppedFileAsSource.Text = Localizable.Controls.RunOnFileDropScheduleControl_checkBoxSetDroppedFileAsSource_Text;
            checkBoxRename.Text = Localizable.Controls.RunOnFileDropScheduleControl_checkBoxRename_Text;

            groupBoxDroppedFileName.Text = Localizable.Controls.RunOnFileDropScheduleControl_groupBoxDroppedFileName_Text;
            checkBoxWatchSubdirectories.Text = Localizable.Controls.RunOnFileDropScheduleControl_checkBoxWatchSubdirectories_Text;
            labelFileFilter.Text = Localizable.Controls.RunOnFileDropScheduleControl_labelFileFilter_Text;
            labelDirectoryToWatch.Text = Localizable.Controls.RunOnFileDropScheduleControl_labelDirectoryToWatch_Text;
            groupBoxTransferSetting.Text = Localizable.Controls.RunOnFileDropScheduleControl_groupBoxTransferSetting_Text;
            labelDestinationFileExtension.Text = Localizable.Controls.RunOnFileDropScheduleControl_labelDestinationFileExtension_Text;
            buttonDestinationDirectory.Text = Localizable.Controls.RunOnFileDropScheduleControl_buttonDestinationDirectory_Text;
            labelDestinationDirectory.Text = Localizable.Controls.RunOnFileDropScheduleControl_labelDestinationDirectory_Text;
            checkBoxBuildDestinationFilePath.Text = Localizable.Controls.RunOnFileDropScheduleControl_checkBoxBuildDestinationFilePath_Text;
            checkBoxSetDroppedFileAsSource.Text = Localizable.Controls.RunOnFileDropScheduleControl_checkBoxSetDroppedFileAsSource_Text;
        }

        private void checkBoxProcessExistingFilesOnStartup_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			_Schedule.ProcessExistingFilesOnStartup = checkBoxProcessExistingFilesOnStartup.Checked;
		}

		private void textBoxDestinationFileExtension_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			_Schedule.DestinationFileExtension = textBoxDestinationFileExtension.Text;
		}

		private void buttonDestinationDirectory_Click(object sender, EventArgs e)
		{
			// A chosen folder is put into the text box, so textBoxDestinationDirectory_TextChanged
			// stores it in the schedule, converted to UNC form.
			textBoxDestinationDirectory.Text = GetDirectory(textBoxDestinationDirectory.Text);
		}

		/// <summary>
		/// Opens a folder browser that starts at currentDirectory or, when that is blank, at the
		/// stored "FileDropDirectory" default. After OK it returns the picked path and stores it as
		/// the new default unless it is blank; after any other result it returns currentDirectory
		/// unchanged, so the caller's text box is left as it was.
		/// </summary>
		string GetDirectory(string currentDirectory)
		{
			var fbd = new FolderBrowserDialog();
			fbd.SelectedPath = string.IsNullOrWhiteSpace(currentDirectory) ? DefaultManager.GetDefault("FileDropDirectory") : currentDirectory; 

			if (fbd.ShowDialog(this) == DialogResult.OK)
			{
				if (!string.IsNullOrWhiteSpace(fbd.SelectedPath))
				{
					DefaultManager.SetDefault("FileDropDirectory", fbd.SelectedPath);
				}
				return fbd.SelectedPath;
			}
			return currentDirectory;
		}

		private void filePathTextBoxAndButtonControl1_FilePathChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			
			// The schedule keeps the UNC form of the picked path rather than the text as typed.
			_Schedule.DirectoryToWatch = filePathTextBoxAndButtonControl1.FilePath.UncPath;
		}

		private void checkBoxRename_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			_Schedule.RenameDroppedFile = checkBoxRename.Checked;
			// Turning renaming off also unchecks process-existing-files, and because _Refreshing
			// is false here that checkbox's own handler clears ProcessExistingFilesOnStartup in
			// the schedule.
			if (!_Schedule.RenameDroppedFile)
			{
				checkBoxProcessExistingFilesOnStartup.Checked = false;
			}
            // This call is also made explicitly from RefreshView, because during a refresh this
            // handler returns before reaching it.
            HandleEnablingOfProcessExistingFiles();
		}

		private void HandleEnablingOfProcessExistingFiles()
		{
			// Processing existing files on startup can only be chosen while the schedule renames
			// dropped files.
			checkBoxProcessExistingFilesOnStartup.Enabled = _Schedule.RenameDroppedFile;
		}

		
		private void textBoxDestinationDirectory_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			
			// A mapped drive path is converted to UNC before it is stored, in the same way as the
			// move directory.
			_Schedule.DestinationFileDirectory = FilePath.ConvertMappedPathToUnc(textBoxDestinationDirectory.Text);
		}

		private void checkBoxBuildDestinationFilePath_CheckedChanged(object sender, EventArgs e)
		{
			// The enabling runs before the guard, so it follows the checkbox during RefreshView as
			// well; it only runs when the Checked value actually changes.
			textBoxDestinationDirectory.Enabled = checkBoxBuildDestinationFilePath.Checked;
			textBoxDestinationFileExtension.Enabled = checkBoxBuildDestinationFilePath.Checked;
			buttonDestinationDirectory.Enabled = checkBoxBuildDestinationFilePath.Checked;

			if (_Refreshing) return;
			_Schedule.BuildDestinationFilePath = checkBoxBuildDestinationFilePath.Checked;
		}

		private void checkBoxSetDroppedFileAsSource_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			// The enabling sits after the guard, so RefreshView does not update it. Unchecking
			// here also unchecks build-destination-path, whose handler then disables the
			// destination fields and sets BuildDestinationFilePath to false.
			checkBoxBuildDestinationFilePath.Enabled = checkBoxSetDroppedFileAsSource.Checked;
			if (!checkBoxSetDroppedFileAsSource.Checked)
			{
				checkBoxBuildDestinationFilePath.Checked = false;
			}
			_Schedule.UseDroppedFileAsSource = checkBoxSetDroppedFileAsSource.Checked;
		}

		private void checkBoxWatchSubdirectories_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			_Schedule.IncludeSubdirectories = checkBoxWatchSubdirectories.Checked;
		}

		private void textBoxFileFilter_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			_Schedule.Filter = textBoxFileFilter.Text;
		}

		void SetControlState() 
		{
			// The move directory fields are enabled for plain MoveFile and for both
			// move-and-rename actions.
			textBoxMoveDirectory.Enabled = buttonMoveDirectory.Enabled =
			                               _Schedule.SourceFileAction == SourceFileAction.MoveFile ||
			                               _Schedule.SourceFileAction == SourceFileAction.MoveAndRenameFileAppendDateTime ||
			                               _Schedule.SourceFileAction == SourceFileAction.MoveAndRenameFileAppendJobId;
			numericUpDownPollingInterval.Enabled = _Schedule.UsePolling;
			// Polling and subdirectory watching exclude each other in the UI: with polling on, the
			// interval is editable and the subdirectory checkbox is disabled.
			checkBoxWatchSubdirectories.Enabled = !_Schedule.UsePolling;
			// The flag is saved and restored instead of being cleared, so a call from RefreshView
			// leaves it true. Setting it here stops the unchecking below from running the append
			// handlers, which would otherwise rewrite SourceFileAction to MoveFile.
			bool oldRefreshing = _Refreshing;
			_Refreshing = true;
			checkBoxRenameWithJobId.Enabled = radioButtonMoveFile.Checked;
			checkBoxRenameWithDateTime.Enabled = radioButtonMoveFile.Checked;

			// Each append checkbox stays checked only when the action is its own move-and-rename
			// variant. For example, checking Append Job Id while Append Date Time is ticked sets
			// MoveAndRenameFileAppendJobId, and this step then clears the date-time box, so at
			// most one of the two stays checked.
			if (_Schedule.SourceFileAction != SourceFileAction.MoveAndRenameFileAppendJobId)
			{
				checkBoxRenameWithJobId.Checked = false;
			}
            if (_Schedule.SourceFileAction != SourceFileAction.MoveAndRenameFileAppendDateTime)
			{
				checkBoxRenameWithDateTime.Checked = false;
			}
			_Refreshing = oldRefreshing;
			checkBoxWatchSubdirectories.Enabled = !_Schedule.UsePolling;
		}

		private void radioButtonDeleteFile_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			// CheckedChanged fires both for the radio button being cleared and for the one being
			// selected, so only the selected one writes the action; SetControlState still runs in
			// both cases.
			if (radioButtonDeleteFile.Checked)
			{
				_Schedule.SourceFileAction = SourceFileAction.DeleteFile;
			}
			SetControlState();
		}

		private void radioButtonRenameAppendJobId_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			if (radioButtonRenameAppendJobId.Checked)
			{
				_Schedule.SourceFileAction = SourceFileAction.RenameFileAppendJobId;
			}
			SetControlState();
		}

		private void radioButtonRenameApendDateTime_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			if (radioButtonRenameApendDateTime.Checked)
			{
				_Schedule.SourceFileAction = SourceFileAction.RenameFileAppendDateTime;
			}
			SetControlState();
		}

		private void radioButtonNoAction_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			if (radioButtonNoAction.Checked)
			{
				_Schedule.SourceFileAction = SourceFileAction.NoAction;
			}
			SetControlState();
		}

		private void radioButtonMoveFile_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			if (radioButtonMoveFile.Checked)
			{
				_Schedule.SourceFileAction = SourceFileAction.MoveFile;
			}
			SetControlState();
		}

		private void checkBoxRenameWithJobId_CheckedChanged(object sender, EventArgs e)
		{
			// Each append checkbox is enabled only while Move File is selected, so both branches
			// store one of the move actions.
			if (_Refreshing) return;
			// Unchecking restores plain MoveFile.
			if (checkBoxRenameWithJobId.Checked)
			{
				_Schedule.SourceFileAction = SourceFileAction.MoveAndRenameFileAppendJobId;
			}
			else
			{
				_Schedule.SourceFileAction = SourceFileAction.MoveFile;
			}
			SetControlState();
		}

		private void checkBoxRenameWithDateTime_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			// Unchecking restores plain MoveFile.
			if (checkBoxRenameWithDateTime.Checked)
			{
				_Schedule.SourceFileAction = SourceFileAction.MoveAndRenameFileAppendDateTime;
			}
			else
			{
				_Schedule.SourceFileAction = SourceFileAction.MoveFile;
			}
			SetControlState();
		}

		private void buttonMoveDirectory_Click(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			textBoxMoveDirectory.Text = GetDirectory(textBoxMoveDirectory.Text);
		}

		private void textBoxMoveDirectory_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			_Schedule.MoveSourceFileDirectory = FilePath.ConvertMappedPathToUnc(textBoxMoveDirectory.Text);
		}

		private void numericUpDownPollingInterval_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;

			// The interval control has no decimal places set, so Value converts to a whole number
			// of seconds.
			_Schedule.PollingIntervalInSeconds = Convert.ToInt32(numericUpDownPollingInterval.Value);
		}

		private void numericUpDownPollingInterval_ValueChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			_Schedule.PollingIntervalInSeconds = Convert.ToInt32(numericUpDownPollingInterval.Value);
		}

		private void checkBoxUsePolling_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			// SetControlState is needed here so the interval box and the subdirectory checkbox
			// follow the new polling setting at once.
			_Schedule.UsePolling = checkBoxUsePolling.Checked;
			SetControlState();
		}

		/// <summary>
		/// RefreshView reads this to show or hide the transfer-path and source-action groups, so it
		/// takes effect only on the next Schedule assignment.
		/// </summary>
		public bool IsShowingTransfer { get; set; }

		public Schedule Schedule
		{
			get
			{
				return _Schedule;
			}
			set
			{
				// The cast throws InvalidCastException if the value is some other kind of
				// Schedule.
				_Schedule = (RunOnFileDropSchedule) value;
                RefreshView();
			}
		}


        private void RefreshView()
        {
            // The flag stays set for the whole refresh, so every control assignment below leaves
            // the schedule unchanged.
            _Refreshing = true;

            // IsDirectory is set before FilePath is assigned.
            filePathTextBoxAndButtonControl1.IsDirectory = true;
            filePathTextBoxAndButtonControl1.FilePath = new FilePath { Path = _Schedule.DirectoryToWatch };
            checkBoxRename.Checked = _Schedule.RenameDroppedFile;
            textBoxFileFilter.Text = _Schedule.Filter;
            checkBoxWatchSubdirectories.Checked = _Schedule.IncludeSubdirectories;
            checkBoxSetDroppedFileAsSource.Visible = checkBoxBuildDestinationFilePath.Visible =
                textBoxDestinationDirectory.Visible = textBoxDestinationFileExtension.Visible =
                    labelDestinationDirectory.Visible = labelDestinationFileExtension.Visible = 
                    buttonDestinationDirectory.Visible = IsShowingTransfer;
            groupBoxTransferSetting.Visible
                = groupBox1.Visible = IsShowingTransfer;

            if (!IsShowingTransfer)
            {
                // When transfers are not shown, the group gets a different title and the
                // source-action group is moved to the top-left, although both groups are hidden by
                // the assignment above.
                groupBoxTransferSetting.Text = Localizable.Strings.JobFilePathOptions;

                groupBox1.Location = new System.Drawing.Point(0, 0);
            }

            checkBoxSetDroppedFileAsSource.Checked = _Schedule.UseDroppedFileAsSource;
            checkBoxBuildDestinationFilePath.Checked = _Schedule.BuildDestinationFilePath;
            textBoxDestinationDirectory.Text = _Schedule.DestinationFileDirectory;
            textBoxDestinationFileExtension.Text = _Schedule.DestinationFileExtension;
            radioButtonNoAction.Checked = _Schedule.SourceFileAction == SourceFileAction.NoAction;
            radioButtonDeleteFile.Checked = _Schedule.SourceFileAction == SourceFileAction.DeleteFile;
            radioButtonRenameApendDateTime.Checked = _Schedule.SourceFileAction == SourceFileAction.RenameFileAppendDateTime;
            radioButtonRenameAppendJobId.Checked = _Schedule.SourceFileAction == SourceFileAction.RenameFileAppendJobId;
            // All three move actions select the Move File radio button; the append checkboxes
            // further down tell the variants apart.
            radioButtonMoveFile.Checked = _Schedule.SourceFileAction == SourceFileAction.MoveFile ||
                                          _Schedule.SourceFileAction ==
                                          SourceFileAction.MoveAndRenameFileAppendDateTime || _Schedule.SourceFileAction ==
                                          SourceFileAction.MoveAndRenameFileAppendJobId;
            textBoxMoveDirectory.Text = _Schedule.MoveSourceFileDirectory;
            checkBoxRenameWithDateTime.Checked = _Schedule.SourceFileAction == SourceFileAction.MoveAndRenameFileAppendDateTime;
            checkBoxRenameWithJobId.Checked = _Schedule.SourceFileAction == SourceFileAction.MoveAndRenameFileAppendJobId;
            checkBoxUsePolling.Checked = _Schedule.UsePolling;
            // Only values strictly between 0 and the Maximum of 10000 are copied. A stored 0 or
            // 10000 leaves whatever the box already shows, for example the initial 30, and a later
            // edit of the box would then overwrite the stored value.
            if (_Schedule.PollingIntervalInSeconds > 0 &&
                _Schedule.PollingIntervalInSeconds < numericUpDownPollingInterval.Maximum)
            {
                numericUpDownPollingInterval.Value = _Schedule.PollingIntervalInSeconds;
            }
            // SetControlState restores _Refreshing to true here, so the flag stays set until the
            // final line.
            SetControlState();

            HandleEnablingOfProcessExistingFiles();
            // Enabling is applied before the value is set, and this checkbox is set last, after
            // the rename state it depends on.
            checkBoxProcessExistingFilesOnStartup.Checked = _Schedule.ProcessExistingFilesOnStartup;

            _Refreshing = false;
        }
    }
}
