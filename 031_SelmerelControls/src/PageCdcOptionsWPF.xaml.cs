/*
 * Edits the change-data-capture hash options of a dataflow item: the file path, case sensitivity,
 * input sorting, key fields, and whether output goes to one port or one port per action.
 * RefreshView copies the item into the controls while _ModifiedByRefresh is set. Each change
 * handler returns early while that flag is set and otherwise writes one property back. The reset
 * button calls the item's ResetFile and reports the outcome in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using FileType = Selmerel.Core.FileType;

using Selmerel.Localization;



namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for PageCdcOptionsWPF.xaml
    /// </summary>
    public partial class PageCdcOptionsWPF : BaseDataFlowItemEditorControlWPF
    {
        public PageCdcOptionsWPF()
        {
            InitializeComponent();
            AddDelegates();
            // Limits the path picker to files of the Cdc type.
            filePathIncrementalLoad.FileTypes = new FileType[] { FileType.Cdc };
        }

        /// <summary>
        /// Null when Action is a different kind of item; RefreshView then does nothing, but the
        /// handlers below dereference it without a check.
        /// </summary>
        private DataflowItemDataCdcHash CurrentInstance => Action as DataflowItemDataCdcHash;

        private void AddDelegates()
        {
            filePathIncrementalLoad.FilePathChanged += filePathIncrementalLoad_FilePathChanged;
        }

        protected override void RefreshView()
        {
            // With no CDC item to show, the controls keep their previous values.
            if (CurrentInstance == null)
            {
                return;
            }

            filePathIncrementalLoad.DesignerContext = DesignerContext;
            _ModifiedByRefresh = true;
            // An empty or null path leaves the picker as it was rather than clearing it.
            if (!string.IsNullOrEmpty(CurrentInstance.FilePath))
            {
                FilePath filePath = new FilePath();
                filePath.SetPath(CurrentInstance.FilePath, true);
                filePathIncrementalLoad.FilePath = filePath;
            }

            checkBoxCaseSensitieve.IsChecked = CurrentInstance.IsCaseSensitive;
            checkBoxSort.IsChecked = CurrentInstance.SortInput;
            radioButtonSingle.IsChecked = CurrentInstance.OutputPortType == WritePortType.Single;
            radioButton2.IsChecked = CurrentInstance.OutputPortType == WritePortType.OneForEachAction;
            RefreshKeys();

            _ModifiedByRefresh = false;
        }

        private void checkBoxCaseSensitieve_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.IsCaseSensitive = checkBoxCaseSensitieve.IsChecked.Value;
        }

        private void filePathIncrementalLoad_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The item stores the path as its UNC string, not as the FilePath object.
            CurrentInstance.FilePath = filePathIncrementalLoad.FilePath.UncPath;
        }

        private void radioButtonSingle_CheckedChanged(object sender, EventArgs e)
        {
            AssignOutputType();
        }

        /// <summary>
        /// Only radioButtonSingle is read, so both radio handlers end here and agree on the value;
        /// any state other than Single checked means one port per action.
        /// </summary>
        private void AssignOutputType()
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.OutputPortType = radioButtonSingle.IsChecked.Value
                ? WritePortType.Single
                : WritePortType.OneForEachAction;
        }

        private void checkBoxSort_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.SortInput = checkBoxSort.IsChecked.Value;
        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            AssignOutputType();
        }

        /// <summary>
        /// Only TransferException is caught and shown as an error; any other exception leaves this
        /// handler.
        /// </summary>
        private void buttonReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CurrentInstance.ResetFile();
                InfoBoxWPF.ShowMessage(Localizable.Messages.ResetSucceeded.Text);
            }
            catch (Selmerel.Transfer.TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Offers every field name of the item's layout as a key and preselects the stored
        /// KeyFieldNames; a null layout gives a null item list.
        /// </summary>
        private void RefreshKeys()
        {
            multiSelectDropDownButtonForKeys.ItemsSource = MakeSettingFieldCollection(CurrentInstance.Layout);
            multiSelectDropDownButtonForKeys.SelectedItems = CurrentInstance.KeyFieldNames;
        }
        
        /// <summary>
        /// Returns null, not an empty list, when there is no layout. Each field must be a
        /// BaseField, since its Name is read through that type.
        /// </summary>
        private List<string> MakeSettingFieldCollection(Selmerel.Transfer.ILayout layout)
        {
            if (layout != null)
            {
                var collection = new List<string>();
                foreach (Selmerel.Transfer.ILayoutField item in layout.Fields)
                {
                    collection.Add((item as Selmerel.Transfer.BaseField).Name);
                }
                return collection;
            }
            return null;
        }

        /// <summary>
        /// Captions, including the text of textBox1, come from localized resources and override
        /// what the markup set.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxFilePath.Header = Localizable.Controls.WizardPageCdcOptions_groupBoxFilePath_Text;
            buttonReset.Content = Localizable.Controls.WizardPageCdcOptions_buttonReset_Text;
            filePathIncrementalLoad.FilePathLabelText = Localizable.Controls.WizardPageCdcOptions_filePathIncrementalLoad_FilePathLabelText;
            groupBoxMatchingOptions.Header = Localizable.Controls.WizardPageCdcOptions_groupBoxMatchingOptions_Text;
            checkBoxCaseSensitieve.Content = Localizable.Controls.WizardPageCdcOptions_checkBoxCaseSensitieve_Text;
            labelKeyField.Content = Localizable.Controls.WizardPageCdcOptions_labelKeyField_Text;
            groupBoxOutputOptions.Header = Localizable.Controls.WizardPageCdcOptions_groupBoxOutputOptions_Text;
            radioButton2.Content = Localizable.Controls.WizardPageCdcOptions_radioButton2_Text;
            radioButtonSingle.Content = Localizable.Controls.WizardPageCdcOptions_radioButtonSingle_Text;
            label2.Content = Localizable.Controls.WizardPageCdcOptions_label2_Text;
            checkBoxSort.Content = Localizable.Controls.WizardPageCdcOptions_checkBoxSort_Text;
            textBox1.Text = Localizable.Controls.TextBox1Lorlavia_Text;
        }
    }
}
