/*
 * Edits a RunOnFileDropSchedule through a WPF form: RefreshView copies every schedule value into
 * the controls, and the change handlers write each user edit straight back into the same schedule
 * object. The handlers are attached when the control loads and detached when it unloads, and each
 * one returns early while the _Refreshing flag is set, so values pushed in by code are not written
 * back. The single SourceFileAction value is spread over five radio buttons plus two rename check
 * boxes. SetControlState derives the enabled state of the dependent controls from the schedule
 * after each relevant change.
 */
using System.ComponentModel;
using System.Xaml;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Services;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public partial class RunOnFileDropScheduleControlWPF : BaseUserControlWPF, IScheduleControl
	{
		/// <summary>
		/// True while code, not the user, is changing control values; handlers check it first so
		/// those changes are not copied back into _Schedule half-way through a refresh.
		/// </summary>
		private bool _Refreshing;

		/// <summary>
		/// Starts as a fresh schedule, so the getter and the handlers have an object to use until
		/// the Schedule setter replaces it.
		/// </summary>
		private RunOnFileDropSchedule _Schedule = new RunOnFileDropSchedule();

		public RunOnFileDropScheduleControlWPF()
		{
			InitializeComponent();
			InitializeFilePathControl();
			// Set before the Loaded handlers are attached, so this default is shown but not
			// written into the schedule; RefreshView keeps it whenever the stored interval is out
			// of range.
			numericUpDownPollingInterval.Value = 30;
            filePathTextBoxAndButtonControl1.OverrideLocalRestriction = true;
            // Subscribing only while loaded means the handlers never run for a control that is off
            // screen, and every subscription made in Loaded has a matching removal in Unloaded.
            Loaded += RunOnFileDropScheduleControlWPF_Loaded;
            Unloaded += RunOnFileDropScheduleControlWPF_Unloaded;
        }

        private void RunOnFileDropScheduleControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF toggle buttons raise separate Checked and Unchecked events, so each check box
            // and radio button hooks both to one handler that reads IsChecked.
            filePathTextBoxAndButtonControl1.FilePathChanged += filePathTextBoxAndButtonControl1_FilePathChanged;
            textBoxFileFilter.TextChanged += textBoxFileFilter_TextChanged;
            checkBoxWatchSubdirectories.Checked += checkBoxWatchSubdirectories_CheckedChanged;
            checkBoxWatchSubdirectories.Unchecked += checkBoxWatchSubdirectories_CheckedChanged;
            checkBoxProcessExistingFilesOnStartup.Checked += checkBoxProcessExistingFilesOnStartup_CheckedChanged;
            checkBoxProcessExistingFilesOnStartup.Unchecked += checkBoxProcessExistingFilesOnStartup_CheckedChanged;
            checkBoxRename.Checked += checkBoxRename_CheckedChanged;
            checkBoxRename.Unchecked += checkBoxRename_CheckedChanged;
            checkBoxSetDroppedFileAsSource.Checked += checkBoxSetDroppedFileAsSource_CheckedChanged;
            checkBoxSetDroppedFileAsSource.Unchecked += checkBoxSetDroppedFileAsSource_CheckedChanged;
            checkBoxBuildDestinationFilePath.Checked += checkBoxBuildDestinationFilePath_CheckedChanged;
            checkBoxBuildDestinationFilePath.Unchecked += checkBoxBuildDestinationFilePath_CheckedChanged;
            textBoxDestinationDirectory.TextChanged += textBoxDestinationDirectory_TextChanged;
            buttonDestinationDirectory.Click += buttonDestinationDirectory_Click;
            textBoxDestinationFileExtension.TextChanged += textBoxDestinationFileExtension_TextChanged;
            radioButtonNoAction.Checked += radioButtonNoAction_CheckedChanged;
            radioButtonNoAction.Unchecked += radioButtonNoAction_CheckedChanged;
            radioButtonRenameApendDateTime.Checked += radioButtonRenameApendDateTime_CheckedChanged;
            radioButtonRenameApendDateTime.Unchecked += radioButtonRenameApendDateTime_CheckedChanged;
            radioButtonRenameAppendJobId.Checked += radioButtonRenameAppendJobId_CheckedChanged;
            radioButtonRenameAppendJobId.Unchecked += radioButtonRenameAppendJobId_CheckedChanged;
            radioButtonDeleteFile.Checked += radioButtonDeleteFile_CheckedChanged;
            radioButtonDeleteFile.Unchecked += radioButtonDeleteFile_CheckedChanged;
            radioButtonMoveFile.Checked += radioButtonMoveFile_CheckedChanged;
            radioButtonMoveFile.Unchecked += radioButtonMoveFile_CheckedChanged;
            textBoxMoveDirectory.TextChanged += textBoxMoveDirectory_TextChanged;
            buttonMoveDirectory.Click += buttonMoveDirectory_Click;
            checkBoxUsePolling.Checked += checkBoxUsePolling_CheckedChanged;
            checkBoxUsePolling.Unchecked += checkBoxUsePolling_CheckedChanged;
            numericUpDownPollingInterval.ValueChanged += numericUpDownPollingInterval_ValueChanged;
            checkBoxRenameWithDateTime.Checked += checkBoxRenameWithDateTime_CheckedChanged;
            checkBoxRenameWithDateTime.Unchecked += checkBoxRenameWithDateTime_CheckedChanged;
            checkBoxRenameWithJobId.Checked += checkBoxRenameWithJobId_CheckedChanged;
            checkBoxRenameWithJobId.Unchecked += checkBoxRenameWithJobId_CheckedChanged;
        }

        /// <summary>
        /// Must mirror the Loaded list exactly; a handler left attached here would be added a
        /// second time on the next Loaded and then run twice per change.
        /// </summary>
        private void RunOnFileDropScheduleControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            filePathTextBoxAndButtonControl1.FilePathChanged -= filePathTextBoxAndButtonControl1_FilePathChanged;
            textBoxFileFilter.TextChanged -= textBoxFileFilter_TextChanged;
            checkBoxWatchSubdirectories.Checked -= checkBoxWatchSubdirectories_CheckedChanged;
            checkBoxWatchSubdirectories.Unchecked -= checkBoxWatchSubdirectories_CheckedChanged;
            checkBoxProcessExistingFilesOnStartup.Checked -= checkBoxProcessExistingFilesOnStartup_CheckedChanged;
            checkBoxProcessExistingFilesOnStartup.Unchecked -= checkBoxProcessExistingFilesOnStartup_CheckedChanged;
            checkBoxRename.Checked -= checkBoxRename_CheckedChanged;
            checkBoxRename.Unchecked -= checkBoxRename_CheckedChanged;
            checkBoxSetDroppedFileAsSource.Checked -= checkBoxSetDroppedFileAsSource_CheckedChanged;
            checkBoxSetDroppedFileAsSource.Unchecked -= checkBoxSetDroppedFileAsSource_CheckedChanged;
            checkBoxBuildDestinationFilePath.Checked -= checkBoxBuildDestinationFilePath_CheckedChanged;
            checkBoxBuildDestinationFilePath.Unchecked -= checkBoxBuildDestinationFilePath_CheckedChanged;
            textBoxDestinationDirectory.TextChanged -= textBoxDestinationDirectory_TextChanged;
            buttonDestinationDirectory.Click -= buttonDestinationDirectory_Click;
            textBoxDestinationFileExtension.TextChanged -= textBoxDestinationFileExtension_TextChanged;
            radioButtonNoAction.Checked -= radioButtonNoAction_CheckedChanged;
            radioButtonNoAction.Unchecked -= radioButtonNoAction_CheckedChanged;
            radioButtonRenameApendDateTime.Checked -= radioButtonRenameApendDateTime_CheckedChanged;
            radioButtonRenameApendDateTime.Unchecked -= radioButtonRenameApendDateTime_CheckedChanged;
            radioButtonRenameAppendJobId.Checked -= radioButtonRenameAppendJobId_CheckedChanged;
            radioButtonRenameAppendJobId.Unchecked -= radioButtonRenameAppendJobId_CheckedChanged;
            radioButtonDeleteFile.Checked -= radioButtonDeleteFile_CheckedChanged;
            radioButtonDeleteFile.Unchecked -= radioButtonDeleteFile_CheckedChanged;
            radioButtonMoveFile.Checked -= radioButtonMoveFile_CheckedChanged;
            radioButtonMoveFile.Unchecked -= radioButtonMoveFile_CheckedChanged;
            textBoxMoveDirectory.TextChanged -= textBoxMoveDirectory_TextChanged;
            buttonMoveDirectory.Click -= buttonMoveDirectory_Click;
            checkBoxUsePolling.Checked -= checkBoxUsePolling_CheckedChanged;
            checkBoxUsePolling.Unchecked -= checkBoxUsePolling_CheckedChanged;
            numericUpDownPollingInterval.ValueChanged -= numericUpDownPollingInterval_ValueChanged;
            checkBoxRenameWithDateTime.Checked -= checkBoxRenameWithDateTime_CheckedChanged;
            checkBoxRenameWithDateTime.Unchecked -= checkBoxRenameWithDateTime_CheckedChanged;
            checkBoxRenameWithJobId.Checked -= checkBoxRenameWithJobId_CheckedChanged;
            checkBoxRenameWithJobId.Unchecked -= checkBoxRenameWithJobId_CheckedChanged;
        }

        /// <summary>
        /// Read only by RefreshView, so it has to be set before Schedule is assigned; changing it
        /// later has no visible effect until the next refresh.
        /// </summary>
        public bool IsShowingTransfer { get; set; }

		protected override void RefreshView()
		{
			// Suppresses every handler until the end of the method, including those fired by the
			// cascades below.
			_Refreshing = true;
            // Switches the picker to folder mode before the path is assigned, overriding the file
            // mode set in InitializeFilePathControl.
            filePathTextBoxAndButtonControl1.IsDirectory = true;
			filePathTextBoxAndButtonControl1.FilePath = new FilePath { Path = _Schedule.DirectoryToWatch };
			checkBoxRename.IsChecked = _Schedule.RenameDroppedFile;
			textBoxFileFilter.Text = _Schedule.Filter;
			checkBoxWatchSubdirectories.IsChecked = _Schedule.IncludeSubdirectories;
            // Chained assignment: every destination-related control gets the same Visible or
            // Collapsed value from IsShowingTransfer.
            checkBoxSetDroppedFileAsSource.Visibility = checkBoxBuildDestinationFilePath.Visibility =
            textBoxDestinationDirectory.Visibility = textBoxDestinationFileExtension.Visibility= 
            labelDestinationDirectory.Visibility = buttonDestinationDirectory.Visibility = 
            this.labelDestinationFileExtension.Visibility =
                IsShowingTransfer ? Visibility.Visible : Visibility.Collapsed;

            groupBoxTransferSetting.Visibility = groupBox1.Visibility = 
                IsShowingTransfer ? Visibility.Visible : Visibility.Collapsed;
            // The header is replaced only when the box is hidden; LocalizeStrings also sets this
            // header, so whichever of the two runs last wins.
            if (!IsShowingTransfer)
            {
                groupBoxTransferSetting.Header = Localizable.Strings.JobFilePathOptions;
            }
			
			checkBoxSetDroppedFileAsSource.IsChecked = _Schedule.UseDroppedFileAsSource;
			checkBoxBuildDestinationFilePath.IsChecked = _Schedule.BuildDestinationFilePath;
			textBoxDestinationDirectory.Text = _Schedule.DestinationFileDirectory;
			textBoxDestinationFileExtension.Text = _Schedule.DestinationFileExtension;

			// Each radio button is checked only when the action matches its value exactly.
			radioButtonNoAction.IsChecked = _Schedule.SourceFileAction == SourceFileAction.NoAction;
			radioButtonDeleteFile.IsChecked = _Schedule.SourceFileAction == SourceFileAction.DeleteFile;
			radioButtonRenameApendDateTime.IsChecked = _Schedule.SourceFileAction == SourceFileAction.RenameFileAppendDateTime;
			radioButtonRenameAppendJobId.IsChecked = _Schedule.SourceFileAction == SourceFileAction.RenameFileAppendJobId;
			// All three move variants select the Move radio button; the rename check boxes set
			// below tell them apart, e.g. MoveAndRenameFileAppendJobId gives Move checked, job-id
			// box checked, date-time box unchecked.
			radioButtonMoveFile.IsChecked = _Schedule.SourceFileAction == SourceFileAction.MoveFile || 
                                            _Schedule.SourceFileAction == SourceFileAction.MoveAndRenameFileAppendJobId ||
                                            _Schedule.SourceFileAction == SourceFileAction.MoveAndRenameFileAppendDateTime;

			textBoxMoveDirectory.Text = _Schedule.MoveSourceFileDirectory;

			checkBoxRenameWithDateTime.IsChecked = _Schedule.SourceFileAction == SourceFileAction.MoveAndRenameFileAppendDateTime;
			checkBoxRenameWithJobId.IsChecked = _Schedule.SourceFileAction == SourceFileAction.MoveAndRenameFileAppendJobId;
            checkBoxUsePolling.IsChecked = _Schedule.UsePolling;
            // Only values from 1 up to one below Maximum are shown; 0, negatives or Maximum itself
            // leave the current value (30 on a new control) in place without changing the
            // schedule.
            if(_Schedule.PollingIntervalInSeconds > 0 && _Schedule.PollingIntervalInSeconds < numericUpDownPollingInterval.Maximum)
            {
                numericUpDownPollingInterval.Value = _Schedule.PollingIntervalInSeconds;
            }

			// SetControlState saves and restores _Refreshing, so the flag is still true when it
			// returns here.
			SetControlState();

            // Enabling is decided from the schedule before the check box value is set.
            HandleEnablingOfProcessExistingFiles();
            checkBoxProcessExistingFilesOnStartup.IsChecked = _Schedule.ProcessExistingFilesOnStartup;

            // Cleared only after every control has been written, so later user edits reach the
            // schedule again.
            _Refreshing = false;
        }

        private void checkBoxProcessExistingFilesOnStartup_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // IsChecked is a nullable bool; an indeterminate state counts as false.
            _Schedule.ProcessExistingFilesOnStartup = checkBoxProcessExistingFilesOnStartup.IsChecked ?? false;
        }

        private void textBoxDestinationFileExtension_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			_Schedule.DestinationFileExtension = textBoxDestinationFileExtension.Text;
		}

		/// <summary>
		/// Only fills the text box; its TextChanged handler then stores the chosen path in the
		/// schedule.
		/// </summary>
		private void buttonDestinationDirectory_Click(object sender, EventArgs e)
		{
			textBoxDestinationDirectory.Text = GetDirectory(textBoxDestinationDirectory.Text);			
		}

		/// <summary>
		/// Opens the folder dialog at the current path, or at the remembered "FileDropDirectory"
		/// default when the path is blank; a chosen folder becomes the new default and is returned,
		/// while a cancel returns the current path unchanged.
		/// </summary>
		private string GetDirectory(string currentDirectory)
		{
			var dialog = new OpenFolderDialog
			{
				FolderName = string.IsNullOrWhiteSpace(currentDirectory)
					? DefaultManager.GetDefault("FileDropDirectory")
					: currentDirectory
			};

			var result = dialog.ShowDialog();
			// ShowDialog returns a nullable bool; null or false means the dialog was cancelled.
			if (result != null && result.Value)
			{
				// A blank folder name is still returned but is not saved as the default.
				if (!string.IsNullOrWhiteSpace(dialog.FolderName))
				{
					DefaultManager.SetDefault("FileDropDirectory", dialog.FolderName);
				}

				return dialog.FolderName;
			}

			return currentDirectory;
		}

		private void filePathTextBoxAndButtonControl1_FilePathChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			// The UNC form is stored, while RefreshView loads DirectoryToWatch into Path, so a
			// mapped-drive path typed here comes back as its UNC path on the next refresh.
			_Schedule.DirectoryToWatch = filePathTextBoxAndButtonControl1.FilePath.UncPath;
		}

		private void checkBoxRename_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			// Turning rename off also unticks the process-existing box; that change runs its own
			// handler, which sets ProcessExistingFilesOnStartup to false in the schedule.
			_Schedule.RenameDroppedFile = checkBoxRename.IsChecked ?? false;
            if (_Schedule.RenameDroppedFile == false)
            {
                checkBoxProcessExistingFilesOnStartup.IsChecked = false;
            }
            HandleEnablingOfProcessExistingFiles();
        }

        /// <summary>
        /// Reads the schedule rather than the check box, so callers must update RenameDroppedFile
        /// before calling it.
        /// </summary>
        private void HandleEnablingOfProcessExistingFiles()
        {
            checkBoxProcessExistingFilesOnStartup.IsEnabled = _Schedule.RenameDroppedFile;
        }

        private void textBoxDestinationDirectory_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			// A mapped drive letter is converted to its UNC form before storing; the text box
			// keeps what the user typed.
			_Schedule.DestinationFileDirectory = FilePath.ConvertMappedPathToUnc(textBoxDestinationDirectory.Text);
		}

		/// <summary>
		/// Destination fields are enabled before the _Refreshing check, so their state also follows
		/// the box when RefreshView sets it.
		/// </summary>
		private void checkBoxBuildDestinationFilePath_CheckedChanged(object sender, EventArgs e)
		{
			textBoxDestinationDirectory.IsEnabled = checkBoxBuildDestinationFilePath.IsChecked ?? false;
            textBoxDestinationFileExtension.IsEnabled = checkBoxBuildDestinationFilePath.IsChecked ?? false;
            buttonDestinationDirectory.IsEnabled = checkBoxBuildDestinationFilePath.IsChecked ?? false;

            if (_Refreshing)
			{
				return;
			}

			_Schedule.BuildDestinationFilePath = checkBoxBuildDestinationFilePath.IsChecked ?? false;
		}

		/// <summary>
		/// Unticking here clears the build-path box, which runs that handler in turn: destination
		/// fields are disabled and BuildDestinationFilePath is set to false before
		/// UseDroppedFileAsSource is stored.
		/// </summary>
		private void checkBoxSetDroppedFileAsSource_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			checkBoxBuildDestinationFilePath.IsEnabled = checkBoxSetDroppedFileAsSource.IsChecked ?? false;
			if (checkBoxSetDroppedFileAsSource.IsChecked == false)
			{
				checkBoxBuildDestinationFilePath.IsChecked = false;
			}
			
			_Schedule.UseDroppedFileAsSource = checkBoxSetDroppedFileAsSource.IsChecked ?? false;
		}

		private void checkBoxWatchSubdirectories_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			_Schedule.IncludeSubdirectories = checkBoxWatchSubdirectories.IsChecked ?? false;
		}

		private void textBoxFileFilter_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			_Schedule.Filter = textBoxFileFilter.Text;
		}

        /// <summary>
        /// Setting the state of the actionable control 
        /// </summary>
		private void SetControlState()
		{
			// The move folder text box and its button are usable for plain move and both
			// move-and-rename variants.
			textBoxMoveDirectory.IsEnabled = buttonMoveDirectory.IsEnabled =
                _Schedule.SourceFileAction == SourceFileAction.MoveFile ||
                _Schedule.SourceFileAction == SourceFileAction.MoveAndRenameFileAppendJobId ||
                _Schedule.SourceFileAction == SourceFileAction.MoveAndRenameFileAppendDateTime;
            // Polling and subdirectory watching are opposed here: the interval is editable only
            // with polling on, and the subdirectory box only with polling off.
            numericUpDownPollingInterval.IsEnabled = _Schedule.UsePolling;
            checkBoxWatchSubdirectories.IsEnabled = !_Schedule.UsePolling;

            // Kept and restored because this runs both from RefreshView (flag true) and from
            // handlers (flag false); forcing it true stops the unticks below from running the
            // rename handlers, which would set the action back to MoveFile. Example: choosing
            // Delete sets DeleteFile, then the rename boxes are cleared here without overwriting
            // it.
            var oldRefresh = _Refreshing;
			_Refreshing = true;

			// Follows the radio button rather than the schedule, so the rename boxes are usable
			// for any move variant.
			checkBoxRenameWithJobId.IsEnabled = radioButtonMoveFile.IsChecked ?? false;
			checkBoxRenameWithDateTime.IsEnabled = radioButtonMoveFile.IsChecked ?? false;

			// Clears the job-id box unless that exact variant is active, which also makes the two
			// rename boxes exclusive of each other.
			if (_Schedule.SourceFileAction != SourceFileAction.MoveAndRenameFileAppendJobId)
			{
				checkBoxRenameWithJobId.IsChecked = false;
			}

			if (_Schedule.SourceFileAction != SourceFileAction.MoveAndRenameFileAppendDateTime)
			{
				checkBoxRenameWithDateTime.IsChecked = false;
			}

			_Refreshing = oldRefresh;
			checkBoxWatchSubdirectories.IsEnabled = !_Schedule.UsePolling;
        }

		/// <summary>
		/// A radio switch raises Checked on the new button and Unchecked on the old one; only the
		/// checked one writes the action, but both refresh the control state.
		/// </summary>
		private void radioButtonDeleteFile_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			if (radioButtonDeleteFile.IsChecked ?? false)
			{
				_Schedule.SourceFileAction = SourceFileAction.DeleteFile;
			}
			SetControlState();
		}

		/// <summary>
		/// Same pattern as the other radio handlers, storing RenameFileAppendJobId.
		/// </summary>
		private void radioButtonRenameAppendJobId_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			if (radioButtonRenameAppendJobId.IsChecked ?? false)
			{
				_Schedule.SourceFileAction = SourceFileAction.RenameFileAppendJobId;
			}

            SetControlState();
		}

		/// <summary>
		/// Same pattern, storing RenameFileAppendDateTime.
		/// </summary>
		private void radioButtonRenameApendDateTime_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			if (radioButtonRenameApendDateTime.IsChecked ?? false)
			{
				_Schedule.SourceFileAction = SourceFileAction.RenameFileAppendDateTime;
			}

            SetControlState();
        }

		/// <summary>
		/// Same pattern, storing NoAction.
		/// </summary>
		private void radioButtonNoAction_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			if (radioButtonNoAction.IsChecked ?? false)
			{
				_Schedule.SourceFileAction = SourceFileAction.NoAction;
			}

            SetControlState();
        }

		/// <summary>
		/// Picking Move always starts from plain MoveFile; SetControlState then leaves both rename
		/// boxes enabled but unticked.
		/// </summary>
		private void radioButtonMoveFile_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			if (radioButtonMoveFile.IsChecked ?? false)
			{
				_Schedule.SourceFileAction = SourceFileAction.MoveFile;
			}

            SetControlState();
        }

		private void checkBoxRenameWithJobId_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			// Ticking a rename box switches to that move variant; unticking it goes back to plain
			// Move.
			if (checkBoxRenameWithJobId.IsChecked ?? false)
			{
				_Schedule.SourceFileAction = SourceFileAction.MoveAndRenameFileAppendJobId;
			}
			else
			{
				_Schedule.SourceFileAction = SourceFileAction.MoveFile;
			}

            // Example: with the date-time box ticked, ticking the job-id box sets
            // MoveAndRenameFileAppendJobId, and SetControlState unticks the date-time box under
            // the flag so its handler does not reset the action to MoveFile.
            SetControlState();
        }

		/// <summary>
		/// Mirror of the job-id handler for the date-time rename variant.
		/// </summary>
		private void checkBoxRenameWithDateTime_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			if (checkBoxRenameWithDateTime.IsChecked ?? false)
			{
				_Schedule.SourceFileAction = SourceFileAction.MoveAndRenameFileAppendDateTime;
			}
			else
			{
				_Schedule.SourceFileAction = SourceFileAction.MoveFile;
			}

            SetControlState();
        }

		/// <summary>
		/// Unlike the destination browse button, this one does nothing while a refresh is in
		/// progress.
		/// </summary>
		private void buttonMoveDirectory_Click(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			textBoxMoveDirectory.Text = GetDirectory(textBoxMoveDirectory.Text);
		}

		private void textBoxMoveDirectory_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			// Stored in UNC form, as for the destination folder.
			_Schedule.MoveSourceFileDirectory = FilePath.ConvertMappedPathToUnc(textBoxMoveDirectory.Text);
		}

		private void numericUpDownPollingInterval_ValueChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
            {
                return;
            }
            
            // The control value is converted to whole seconds with Convert.ToInt32 before storing.
            _Schedule.PollingIntervalInSeconds = Convert.ToInt32(numericUpDownPollingInterval.Value);
		}

        private void checkBoxUsePolling_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // SetControlState then updates the interval box and the subdirectory box for the new
            // polling choice.
            _Schedule.UsePolling = checkBoxUsePolling.IsChecked ?? false;
            SetControlState();
        }

        /// <summary>
        /// Called once from the constructor; the picker starts in file mode and RefreshView later
        /// switches it to folder mode.
        /// </summary>
        private void InitializeFilePathControl()
        {
            filePathTextBoxAndButtonControl1.AllowFileEdit = true;
            filePathTextBoxAndButtonControl1.AllowSkinning = true;
            filePathTextBoxAndButtonControl1.ApplyControlFormatting = false;
            filePathTextBoxAndButtonControl1.FileTypes = new[] { FileType.FileDrop };
            filePathTextBoxAndButtonControl1.FileUsage = FileUsage.BidirectionalAction;
            filePathTextBoxAndButtonControl1.IsDirectory = false;
            filePathTextBoxAndButtonControl1.Name = "filePathTextBoxAndButtonControl1";
            filePathTextBoxAndButtonControl1.TabIndex = 19;
            filePathTextBoxAndButtonControl1.CatalogContextRequired = true;
        }

        /// <summary>
        /// The getter returns the live object that the handlers edit, so callers see changes
        /// without any save step.
        /// </summary>
        public Schedule Schedule
		{
			get { return _Schedule; }
			set
			{
				// The value must be a RunOnFileDropSchedule: any other type throws
				// InvalidCastException, and null passes the cast but then fails inside
				// RefreshView.
				_Schedule = (RunOnFileDropSchedule)value;
				RefreshView();
			}
		}

		/// <summary>
		/// Runs the base localization first, then assigns the localized text of every label, group
		/// box, check box, radio button and button.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			groupBoxDroppedFileName.Header = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_groupBoxDroppedFileName_Text;
			checkBoxProcessExistingFilesOnStartup.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_checkBoxProcessExistingFilesOnStartup_Text;
			label4.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_label4_Text;
			label3.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_label3_Text;
			label2.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_label2_Text;
			checkBoxUsePolling.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_checkBoxUsePolling_Text;
			checkBoxWatchSubdirectories.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_checkBoxWatchSubdirectories_Text;
			labelFileFilter.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_labelFileFilter_Text;
			labelDirectoryToWatch.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_labelDirectoryToWatch_Text;
			groupBoxTransferSetting.Header = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_groupBoxTransferSetting_Text;
			groupBox1.Header = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_groupBox1_Text;
			checkBoxRenameWithDateTime.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_checkBoxRenameWithDateTime_Text;
			checkBoxRenameWithJobId.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_checkBoxRenameWithJobId_Text;
			buttonMoveDirectory.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_buttonMoveDirectory_Text;
			radioButtonMoveFile.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_radioButtonMoveFile_Text;
			radioButtonDeleteFile.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_radioButtonDeleteFile_Text;
			radioButtonRenameApendDateTime.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_radioButtonRenameApendDateTime_Text;
			radioButtonRenameAppendJobId.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_radioButtonRenameAppendJobId_Text;
			radioButtonNoAction.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_radioButtonNoAction_Text;
			labelDestinationFileExtension.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_labelDestinationFileExtension_Text;
			buttonDestinationDirectory.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_buttonDestinationDirectory_Text;
			labelDestinationDirectory.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_labelDestinationDirectory_Text;
			checkBoxBuildDestinationFilePath.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_checkBoxBuildDestinationFilePath_Text;
			checkBoxSetDroppedFileAsSource.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_checkBoxSetDroppedFileAsSource_Text;
			checkBoxRename.Content = Selmerel.Localization.Localizable.Controls.RunOnFileDropScheduleControl_checkBoxRename_Text;
		}
	}
}
