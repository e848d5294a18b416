/*
 * Lets the user edit an aggregate dataflow item: sort mode, case sensitivity, and incremental
 * aggregation with its state file. RefreshView copies the item's settings into the controls while
 * _ModifiedByRefresh is set. The change handlers check that flag and return early, so only edits
 * made by the user are written back to the item. The incremental file path is filled with a
 * default when empty. A valid chosen path has its directory saved under the
 * _AggregateTransformPathMruTag key, which seeds that default the next time.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    public partial class AggregateTransformationEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Key that FilePathIncrementalLoad_FilePathChanged writes under and
        /// SetDefaultFilePathIfNull reads from, so both must use the same tag.
        /// </summary>
        private const string _AggregateTransformPathMruTag = "AggregateTransformPath";

        /// <summary>
        /// Sets up the file picker to read a single delimited file rather than a directory. It then
        /// wires the handlers, attaching both Checked and Unchecked for check boxes and only
        /// Checked for radio buttons.
        /// </summary>
        public AggregateTransformationEditorControlWPF()
        {
            InitializeComponent();
            filePathIncrementalLoad.AllowFileEdit = true;
            filePathIncrementalLoad.AllowSkinning = true;
            filePathIncrementalLoad.ApplyControlFormatting = false;
            filePathIncrementalLoad.DesignerContext = null;
            filePathIncrementalLoad.DirectoryDefaultTag = "GeneralDirectory";
            filePathIncrementalLoad.FileContext = null;
            filePathIncrementalLoad.FilePathLabelText = "File Path:";
            filePathIncrementalLoad.FileTypes = new[] { FileType.Delimited };
            filePathIncrementalLoad.FileUsage = FileUsage.Read;
            filePathIncrementalLoad.IsDirectory = false;
            filePathIncrementalLoad.RemoveLeftMargin = false;
            // Only Checked is handled because checking one radio button clears the others, so a
            // single event per change is enough.
            radioButtonUnsorted.Checked += SortOptions_CheckedChanged;
            radioButtonPresorted.Checked += SortOptions_CheckedChanged;
            radioButtonInplaceSort.Checked += SortOptions_CheckedChanged;
            checkBoxUseIncrementalAggregate.Checked += CheckBoxUseIncrementalAggregate_CheckedChanged;
            checkBoxUseIncrementalAggregate.Unchecked += CheckBoxUseIncrementalAggregate_CheckedChanged;
            checkBoxPerformFullLoad.Checked += CheckBoxPerformFullLoad_CheckedChanged;
            checkBoxPerformFullLoad.Unchecked += CheckBoxPerformFullLoad_CheckedChanged;
            filePathIncrementalLoad.FilePathChanged += FilePathIncrementalLoad_FilePathChanged;
            checkBoxIsCaseSensitive.Checked += checkBoxIsCaseSensitive_CheckedChanged;
            checkBoxIsCaseSensitive.Unchecked += checkBoxIsCaseSensitive_CheckedChanged;
            buttonReset.Click += ButtonReset_Click;
        }

        /// <summary>
        /// The cast throws if Action is not a DataflowItemDataAggregate.
        /// </summary>
        private DataflowItemDataAggregate CurrentInstance => (DataflowItemDataAggregate)Action;

        private void ButtonReset_Click(object sender, EventArgs e)
        {
            // Any answer other than Yes leaves the incremental state untouched.
            if (InfoBoxWPF.ShowYesNo(Localizable.Messages.ThisWillResetIncrementalLoadSettings_YourNextTransferWillBeAFullAggregate_DoYouWishToContinue.Text) != System.Windows.MessageBoxResult.Yes)
                return;

            try
            {
                CurrentInstance.ResetFile(); ;
            }
            catch (Exception ex)
            {
                // A failed reset is reported to the user instead of escaping the click handler.
                InfoBoxWPF.ShowError(ex);
            }


        }

        private void FilePathIncrementalLoad_FilePathChanged(object sender, EventArgs e)
        {
            // Assigning the path in RefreshView raises this event, and this check stops it from
            // writing back to the item.
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.IncrementalAggregateFilePath = filePathIncrementalLoad.FilePath;

            // Only a non-empty, valid path updates the remembered directory, so clearing or
            // mistyping the path keeps the previous default.
            if (!string.IsNullOrEmpty(filePathIncrementalLoad.FilePath.UncPath) && Common.IsFilePathValid(filePathIncrementalLoad.FilePath.UncPath))
                JaldaLinContext.Client.UserContext.DepositDefault(_AggregateTransformPathMruTag, FilePath.GetDirectoryName(filePathIncrementalLoad.FilePath.Path, true));
        }


        private void CheckBoxPerformFullLoad_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // .Value throws if IsChecked is null, which could only happen for a three-state check
            // box.
            CurrentInstance.PerformFullLoad = checkBoxPerformFullLoad.IsChecked.Value;
        }

        private void CheckBoxUseIncrementalAggregate_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.UseIncrementalAggregate = checkBoxUseIncrementalAggregate.IsChecked.Value;
            // Runs after the item is updated so the group box shows or hides as soon as the box is
            // toggled.
            RefreshIncrementalGroup();

        }

        private void SortOptions_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The first checked button wins. If none is checked, SortType keeps its old value.
            if (radioButtonUnsorted.IsChecked.Value)
            {
                CurrentInstance.SortType = AggregateSortType.Unsorted;
            }
            else if (radioButtonPresorted.IsChecked.Value)
            {
                CurrentInstance.SortType = AggregateSortType.Presorted;
            }
            else if (radioButtonInplaceSort.IsChecked.Value)
            {
                CurrentInstance.SortType = AggregateSortType.InplaceSort;
            }
        }

        /// <summary>
        /// Ensures the item has a file path. An empty path is replaced by a default built from the
        /// remembered directory, or the initial directory if none is stored.
        /// </summary>
        private void SetDefaultFilePathIfNull()
        {
            if (CurrentInstance.IncrementalAggregateFilePath == null)
                CurrentInstance.IncrementalAggregateFilePath = new FilePath();

            // An existing non-empty path is kept, so the default is only applied once.
            if (!string.IsNullOrEmpty(CurrentInstance.IncrementalAggregateFilePath.UncPath))
            {
                return;
            }

            var mru = JaldaLinContext.Client.UserContext.Retrieve(_AggregateTransformPathMruTag);

            if (string.IsNullOrEmpty(mru))
            {
                mru = Common.GetInitDirectory();
            }


            // The file is named after the item and placed in that directory. For example, an item
            // named Totals gets Combine(dir, "Totals") + ".cdc".
            mru = FilePath.Combine(mru, Action.Name);
            mru += ".cdc";

            CurrentInstance.IncrementalAggregateFilePath.SetPath(mru, true);


        }

        /// <summary>
        /// The flag is raised only after base.RefreshView and lowered at the end, so every control
        /// assignment in between is ignored by the change handlers.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();
            _ModifiedByRefresh = true;
            checkBoxIsCaseSensitive.IsChecked = CurrentInstance.IsCaseSensitive;
            radioButtonUnsorted.IsChecked = CurrentInstance.SortType == AggregateSortType.Unsorted;
            radioButtonPresorted.IsChecked = CurrentInstance.SortType == AggregateSortType.Presorted;
            radioButtonInplaceSort.IsChecked = CurrentInstance.SortType == AggregateSortType.InplaceSort;
            checkBoxUseIncrementalAggregate.IsChecked = CurrentInstance.UseIncrementalAggregate;
            // Called after the check box is set so the group's visibility matches the item's
            // value, not the previous state of the box.
            RefreshIncrementalGroup();
            checkBoxPerformFullLoad.IsChecked = CurrentInstance.PerformFullLoad;
            // This can write a default path into the item during a refresh. It must run before the
            // path is assigned to the picker, or the picker would get null or an empty path.
            SetDefaultFilePathIfNull();
            filePathIncrementalLoad.FilePath = CurrentInstance.IncrementalAggregateFilePath;
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Reads the check box rather than the item, so it needs the box to be in sync, as both
        /// callers ensure.
        /// </summary>
        private void RefreshIncrementalGroup()
        {
            if (checkBoxUseIncrementalAggregate.IsChecked.Value)
            {
                groupBoxIncrement.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                groupBoxIncrement.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void checkBoxIsCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.IsCaseSensitive = checkBoxIsCaseSensitive.IsChecked.Value;
        }
        /// <summary>
        /// Overrides the constructor's fixed "File Path:" label with the localized text.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            radioButtonUnsorted.Content = Localizable.Controls.AggregateTransformationEditorControl_radioButtonUnsorted_Text;
            radioButtonInplaceSort.Content = Localizable.Controls.AggregateTransformationEditorControl_radioButtonInplaceSort_Text;
            radioButtonPresorted.Content = Localizable.Controls.AggregateTransformationEditorControl_radioButtonPresorted_Text;
            label1.Content = Localizable.Controls.AggregateTransformationEditorControl_label1_Text;
            checkBoxIsCaseSensitive.Content = Localizable.Controls.AggregateTransformationEditorControl_checkBoxIsCaseSensitive_Text;
            checkBoxUseIncrementalAggregate.Content = Localizable.Controls.AggregateTransformationEditorControl_checkBoxUseIncrementalAggregate_Text;
            buttonReset.Content = Localizable.Controls.AggregateTransformationEditorControl_buttonReset_Text;
            filePathIncrementalLoad.FilePathLabelText = Localizable.Controls.AggregateTransformationEditorControl_filePathIncrementalLoad_FilePathLabelText;
            checkBoxPerformFullLoad.Content = Localizable.Controls.AggregateTransformationEditorControl_checkBoxPerformFullLoad_Text;

        }

        /// <summary>
        /// Unlike checkBoxIsCaseSensitive_CheckedChanged, this writes the flag without checking
        /// _ModifiedByRefresh, so it would also write during a refresh.
        /// </summary>
        private void checkBoxIsCaseSensitive_CheckedChanged_1(object sender, EventArgs e)
        {
            CurrentInstance.IsCaseSensitive = checkBoxIsCaseSensitive.IsChecked.Value;
        }
    }
}
