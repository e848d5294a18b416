/*
 * Lets the user choose whether an item's lookup source is a script file or a lookup file.
 * RefreshView fills the enum combo box with just those two values and selects the item's current
 * value while _ModifiedByRefresh is set. The selection handler writes the chosen value back to the
 * item, and for an AI-match item it also flags the lookup options to be refreshed.
 */
using System;
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Controls
{
    /// <summary>
    /// Control to specify file to use for file lookup.
    /// </summary>
    public partial class FileLookupControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// The current data flow item instance. Could be DataflowItemDataFileLookupMap or DataflowItemDataAiMatch
        /// </summary>
        private IHasLookUpFileType CurrentInstance => Action as IHasLookUpFileType;

        /// <summary>
        /// Constructor for FileLookupControlWPF.
        /// </summary>
        public FileLookupControlWPF()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            // Set before the combo box is filled, so the selection handler ignores the value set
            // below.
            _ModifiedByRefresh = true;
            enumComboBox.EnumType = typeof(Transfer.Dataflow.LookupFileType);
            // Restricts the list to these two LookupFileType members.
            enumComboBox.EnumFilter = new List<object>
                                      {
                                          Transfer.Dataflow.LookupFileType.ScriptFile,
                                          Transfer.Dataflow.LookupFileType.LookupFile
                                      };
            enumComboBox.CurrentEnumValue = CurrentInstance.LookupFileType;
            enumComboBox.SelectionChanged += enumComboBox_SelectedIndexChanged;
            _ModifiedByRefresh = false;
        }

        private void enumComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // With no value selected the item is left unchanged.
            if (enumComboBox.CurrentEnumValue == null) return;
            CurrentInstance.LookupFileType = (Transfer.Dataflow.LookupFileType)enumComboBox.CurrentEnumValue;

            if (Action is DataflowItemDataAiMatch dataflowItemDataAiMatch)
            {
                // Marks the AI-match item's lookup options to be refreshed after its source type
                // changes.
                dataflowItemDataAiMatch.RefreshLookupOptions = true;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelSourceType.Content = Localizable.Controls.FileLookupControl_labelSourceType_Text;
            label1.Content = Localizable.Controls.Label1SepcifySource_Text;
        }
    }
}
