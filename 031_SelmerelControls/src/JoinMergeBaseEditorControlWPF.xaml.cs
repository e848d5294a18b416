/*
 * Shared options panel for join and merge items: case sensitivity, sorting of each input, the
 * relational join type, and whether the join runs in the database. RefreshView copies the item's
 * values to the controls while _ModifiedByRefresh is set, so the handlers that write control state
 * back to the item ignore those changes. Which panels are shown depends on the item's runtime type
 * and on IsSortingApplicable. Turning on the database join disables the sort and case-sensitivity
 * options. The join type combo lists enum descriptions, which are mapped back to
 * RelationalJoinType values when the user picks one.
 */
using System;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.Atl;
using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;
using System.ComponentModel;
using Selmerel.Localization;
using Selmerel.DataTransfer;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for JoinMergeBaseEditorControlWPF.xaml
    /// </summary>
    public partial class JoinMergeBaseEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Read only in RefreshVisibility, so a change takes effect at the next refresh.
        /// </summary>
        public virtual bool IsSortingApplicable { get; set; } = true;
        public JoinMergeBaseEditorControlWPF()
        {
            InitializeComponent();
            // Checkboxes use Click, which WPF raises for user clicks and not when IsChecked is set
            // in code.
            checkBoxCaseSensitive.Click += checkBoxCaseSensitive_CheckedChanged;
            checkBoxSortLeft.Click += checkBoxSortLeft_CheckedChanged;
            checkBoxSortRight.Click += checkBoxSortRight_CheckedChanged;
            checkBoxDatabaseJoin.Click += checkBoxDatabaseJoin_CheckedChanged;
            comboBoxJoinType.SelectionChanged += comboBoxJoinType_SelectedIndexChanged;
        }

        public DataflowItemDataJoinMergeBase CurrentInstance => (DataflowItemDataJoinMergeBase)Action;

        private List<IMetaElement> GetFields()
        {
            var fields = new List<IMetaElement>();

            if (CurrentInstance.Layout.Meta != null)
            {
                fields.AddRange(CurrentInstance.Layout.Meta.Elements.Cast<IMetaElement>());
            }

            return fields;
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            _ModifiedByRefresh = true;
            checkBoxCaseSensitive.IsChecked = CurrentInstance.IsCaseSensitive;
            checkBoxSortLeft.IsChecked = CurrentInstance.SortLeftInput;
            checkBoxSortRight.IsChecked = CurrentInstance.SortRightInput;

            // The combo must be filled before SelectedItem is set, because the selection has to
            // match an entry in ItemsSource.
            FillCombo();

            // The selection is matched by description text, the same form FillCombo puts into the
            // list.
            if (CurrentInstance is DataflowItemDataRelationalJoin)
                comboBoxJoinType.SelectedItem = EnumProcessor.GetDescription(typeof(RelationalJoinType), (CurrentInstance as DataflowItemDataRelationalJoin).JoinType);

            if (CurrentInstance is DataflowItemDataJoinBase)
                checkBoxDatabaseJoin.IsChecked = (CurrentInstance as DataflowItemDataJoinBase).JoinInDatabase;

            RefreshVisibility();
            RefreshEnableDisable();
            _ModifiedByRefresh = false;
        }

        private void RefreshVisibility()
        {
            // Collapsed rather than hidden, so panels for options that do not apply take up no
            // space.
            panelJoinInDatabase.Visibility = CurrentInstance is DataflowItemDataJoinBase ? Visibility.Visible : Visibility.Collapsed;

            panelJoinType.Visibility = CurrentInstance is DataflowItemDataRelationalJoin ? Visibility.Visible : Visibility.Collapsed;

            panelSort.Visibility = IsSortingApplicable ? Visibility.Visible : Visibility.Collapsed;
        }

        private void RefreshEnableDisable()
        {
            // A join executed in the database disables the sort and case options. Items that are
            // not DataflowItemDataJoinBase, such as plain merges, always keep them enabled.
            if (CurrentInstance is DataflowItemDataJoinBase && (CurrentInstance as DataflowItemDataJoinBase).JoinInDatabase)
            {
                checkBoxSortLeft.IsEnabled = checkBoxSortRight.IsEnabled = checkBoxCaseSensitive.IsEnabled = false;
                return;
            }

            checkBoxSortLeft.IsEnabled = checkBoxSortRight.IsEnabled = checkBoxCaseSensitive.IsEnabled = true;
        }

        protected virtual void FillCombo()
        {
            comboBoxJoinType.ItemsSource = EnumProcessor.GetDescriptions(typeof(RelationalJoinType));
        }

        private void checkBoxCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.IsCaseSensitive = checkBoxCaseSensitive.IsChecked.Value;
        }

        private void checkBoxSortLeft_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.SortLeftInput = checkBoxSortLeft.IsChecked.Value;
        }

        private void checkBoxSortRight_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.SortRightInput = checkBoxSortRight.IsChecked.Value;
        }

        private void comboBoxJoinType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Filling the combo and setting SelectedItem during refresh both raise
            // SelectionChanged, and this guard stops them from writing back. A user pick is a
            // description that GetValueForDescription turns back into the enum value.
            if (_ModifiedByRefresh)
                return;

            (CurrentInstance as DataflowItemDataRelationalJoin).JoinType =
                (RelationalJoinType)EnumProcessor.GetValueForDescription(typeof(RelationalJoinType), comboBoxJoinType.SelectedItem.ToString());
        }

        private void checkBoxDatabaseJoin_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            (CurrentInstance as DataflowItemDataJoinBase).JoinInDatabase = checkBoxDatabaseJoin.IsChecked.Value;

            // Re-evaluated right away, so the sort and case checkboxes lock or unlock as soon as
            // the database-join box is clicked.
            RefreshEnableDisable();
        }
        
        /// <summary>
        /// Helper method for localizing labels, etc in editor window.
        /// </summary>
        protected override void LocalizeStrings()
        {
            // Base labels are localized first, and then this panel's own labels.
            base.LocalizeStrings();

            checkBoxSortLeft.Content = Localizable.Controls.JoinMergeBaseEditorControl_checkBoxSortLeft_Text;
            checkBoxSortRight.Content = Localizable.Controls.JoinMergeBaseEditorControl_checkBoxSortRight_Text;
            label2.Content = Localizable.Controls.JoinMergeBaseEditorControl_label2_Text;
            checkBoxDatabaseJoin.Content = Localizable.Controls.JoinMergeBaseEditorControl_checkBoxDatabaseJoin_Text;
            checkBoxCaseSensitive.Content = Localizable.Controls.JoinMergeBaseEditorControl_checkBoxCaseSensitive_Text;

            label1.Content = Localizable.Controls.JoinMergeBaseEditorControl_label1_Text;
            label3.Content = Localizable.Controls.JoinMergeBaseEditorControl_label3_Text;
        }
    }
}
