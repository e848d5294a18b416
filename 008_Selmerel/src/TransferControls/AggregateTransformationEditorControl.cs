/*
 * Edits an aggregate dataflow item's settings: case sensitivity, one of three sort modes, and
 * optional incremental aggregation with a full-load switch, a state file path and a reset button.
 * RefreshView copies the item's values into the controls while _ModifiedByRefresh is set, so the
 * change handlers skip those programmatic changes. When the user changes a control, its handler
 * writes that one value back to CurrentInstance. The state file path gets a default built from a
 * remembered directory, and each valid path the user enters updates that remembered directory.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public partial class AggregateTransformationEditorControl: BaseDataFlowItemEditorControl
    {
        /// <summary>
        /// Key for the last used state-file directory in the user context:
        /// FilePathIncrementalLoad_FilePathChanged stores it and SetDefaultFilePathIfNull reads it
        /// back.
        /// </summary>
        private const string _AggregateTransformPathMruTag = "AggregateTransformPath";

        public AggregateTransformationEditorControl()
        {
            InitializeComponent();

            // All three sort buttons share one handler, which looks at which button is checked
            // rather than at the sender.
            radioButtonUnsorted.CheckedChanged += SortOptions_CheckedChanged;
            radioButtonPresorted.CheckedChanged += SortOptions_CheckedChanged;
            radioButtonInplaceSort.CheckedChanged += SortOptions_CheckedChanged;

            checkBoxUseIncrementalAggregate.CheckedChanged += CheckBoxUseIncrementalAggregate_CheckedChanged;
            checkBoxPerformFullLoad.CheckedChanged += CheckBoxPerformFullLoad_CheckedChanged;
            filePathIncrementalLoad.FilePathChanged += FilePathIncrementalLoad_FilePathChanged;
            checkBoxIsCaseSensitive.CheckedChanged += checkBoxIsCaseSensitive_CheckedChanged;
            buttonReset.Click += ButtonReset_Click;
        }

        /// <summary>
        /// This is an explicit cast, so an Action of another type throws InvalidCastException on
        /// first use instead of yielding null.
        /// </summary>
        private DataflowItemDataAggregate CurrentInstance => (DataflowItemDataAggregate) Action;

        private void ButtonReset_Click(object sender, EventArgs e)
        {
            // Only a Yes answer continues, and any other result leaves the state file as it is.
            if (InfoBox.ShowYesNo(this, Selmerel.Localization.Localizable.Messages.ThisWillResetIncrementalLoadSettings_YourNextTransferWillBeAFullAggregate_DoYouWishToContinue.Text) != DialogResult.Yes) return;

            try
            {
                CurrentInstance.ResetFile();
            }
            catch (Exception ex)
            {
                // A failed reset is shown to the user rather than escaping the click handler.
                InfoBox.ShowError(this, ex);
            }
        }

        private void FilePathIncrementalLoad_FilePathChanged(object sender, EventArgs e)
        {
            // Skipped while RefreshView assigns the path, so loading the view neither writes the
            // path back nor changes the remembered directory.
            if (_ModifiedByRefresh) return;

            CurrentInstance.IncrementalAggregateFilePath = filePathIncrementalLoad.FilePath;
            
            // Only a non-empty path that passes Common.IsFilePathValid updates the remembered
            // directory, so a cleared or partly typed path leaves the default for new items
            // unchanged.
            if (!string.IsNullOrEmpty(filePathIncrementalLoad.FilePath.UncPath) && Common.IsFilePathValid(filePathIncrementalLoad.FilePath.UncPath))
            {
                JaldaLinContext.UserContext.DepositDefault(_AggregateTransformPathMruTag, FilePath.GetDirectoryName(filePathIncrementalLoad.FilePath.Path, true));
            }
        }

        private void CheckBoxPerformFullLoad_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            CurrentInstance.PerformFullLoad = checkBoxPerformFullLoad.Checked;
        }

        private void CheckBoxUseIncrementalAggregate_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            CurrentInstance.UseIncrementalAggregate = checkBoxUseIncrementalAggregate.Checked;
            // Shows or hides the incremental settings group to match the new check state.
            RefreshIncrementalGroup();
        }
    
        private void SortOptions_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // Reading the checked button rather than the sender gives the same SortType whichever
            // button raised the event. If no button is checked, SortType keeps its old value.
            if (radioButtonUnsorted.Checked)
            {
                CurrentInstance.SortType = AggregateSortType.Unsorted;
            }
            else if (radioButtonPresorted.Checked)
            {
                CurrentInstance.SortType = AggregateSortType.Presorted;
            }
            else if (radioButtonInplaceSort.Checked)
            {
                CurrentInstance.SortType = AggregateSortType.InplaceSort;
            }
        }

        /// <summary>
        /// A null path is replaced by an empty FilePath, and a non-empty UncPath returns early.
        /// Otherwise the method uses the remembered directory, or Common.GetInitDirectory when none
        /// is stored, and adds the item name plus ".cdc". For example, an item named Totals gets a
        /// path ending in Totals.cdc.
        /// </summary>
        private void SetDefaultFilePathIfNull()
        {
            if (CurrentInstance.IncrementalAggregateFilePath == null)
            {
                CurrentInstance.IncrementalAggregateFilePath = new FilePath();
            }

            if (!string.IsNullOrEmpty(CurrentInstance.IncrementalAggregateFilePath.UncPath)) return;

            string dir = JaldaLinContext.UserContext.Retrieve(_AggregateTransformPathMruTag);
            if (string.IsNullOrEmpty(dir))
            {
                dir = Common.GetInitDirectory();
            }

            dir = FilePath.Combine(dir, Action.Name);
            dir += ".cdc";

            // The default is stored on the item itself, so opening the editor sets the item's
            // path.
            CurrentInstance.IncrementalAggregateFilePath.SetPath(dir, isDirectory: true);
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            // While this flag is set, the handlers that check it ignore the assignments below
            // instead of writing each loaded value back to the item.
            _ModifiedByRefresh = true;

            checkBoxIsCaseSensitive.Checked = CurrentInstance.IsCaseSensitive;

            radioButtonUnsorted.Checked = CurrentInstance.SortType == AggregateSortType.Unsorted;
            radioButtonPresorted.Checked = CurrentInstance.SortType == AggregateSortType.Presorted;
            radioButtonInplaceSort.Checked = CurrentInstance.SortType == AggregateSortType.InplaceSort;

            checkBoxUseIncrementalAggregate.Checked = CurrentInstance.UseIncrementalAggregate;
            // Called directly because the CheckedChanged handler returns before reaching it while
            // the flag is set.
            RefreshIncrementalGroup();
            checkBoxPerformFullLoad.Checked = CurrentInstance.PerformFullLoad;

            // Runs before the path is copied into the control, so an item without a path shows the
            // default path.
            SetDefaultFilePathIfNull();
            filePathIncrementalLoad.FilePath = CurrentInstance.IncrementalAggregateFilePath;

            _ModifiedByRefresh = false;
        }

        private void RefreshIncrementalGroup()
        {
            groupBoxIncrement.Visible = checkBoxUseIncrementalAggregate.Checked;
        }
        
        private void checkBoxIsCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.IsCaseSensitive = checkBoxIsCaseSensitive.Checked;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            radioButtonUnsorted.Text =
                Localizable.Controls.AggregateTransformationEditorControl_radioButtonUnsorted_Text;
            radioButtonInplaceSort.Text =
                Localizable.Controls.AggregateTransformationEditorControl_radioButtonInplaceSort_Text;
            radioButtonPresorted.Text =
                Localizable.Controls.AggregateTransformationEditorControl_radioButtonPresorted_Text;
            label1.Text = Localizable.Controls.AggregateTransformationEditorControl_label1_Text;
            checkBoxIsCaseSensitive.Text =
                Localizable.Controls.AggregateTransformationEditorControl_checkBoxIsCaseSensitive_Text;

            checkBoxUseIncrementalAggregate.Text =
                Localizable.Controls.AggregateTransformationEditorControl_checkBoxUseIncrementalAggregate_Text;
            buttonReset.Text =
                Localizable.Controls.AggregateTransformationEditorControl_buttonReset_Text;
            filePathIncrementalLoad.FilePathLabelText =
                Localizable.Controls.AggregateTransformationEditorControl_filePathIncrementalLoad_FilePathLabelText;
            checkBoxPerformFullLoad.Text =
                Localizable.Controls.AggregateTransformationEditorControl_checkBoxPerformFullLoad_Text;
        }
    }
}
