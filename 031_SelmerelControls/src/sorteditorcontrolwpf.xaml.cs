/*
 * Edits a dataflow sort step: three checkboxes for distinct-only, case-sensitive and null
 * ordering, plus an embedded grid of sort keys. RefreshView pushes the step's flags into the
 * checkboxes and hands the keys and the step to the grid. It raises _ModifiedByRefresh while doing
 * so, so the Checked and Unchecked handlers it triggers do not write back. Outside a refresh, each
 * handler copies one checkbox into the step.
 */
using System;
using System.Collections.Generic;

using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;
using Selmerel.RulesEngine;
using Selmerel.WindowsControls;
using GridWPF = Selmerel.WindowsControls.SelmerelDataGridWpf;

namespace Selmerel.Controls
{
    public partial class SortEditorControlWpf
    {
        public SortEditorControlWpf()
        {
            InitializeComponent();
            SetEventsToControls();
        }

        /// <summary>
        /// The inner WPF data grid of the sort key editor, which GetGrid also returns.
        /// </summary>
        protected  GridWPF DataGridView => dataGridView.grid;

        protected override void RefreshView()
        {
            base.RefreshView();
            _ModifiedByRefresh = true;

            CheckBoxDistinctOnly.IsChecked = CurrentInstance.DistinctValuesOnly;
            CheckBoxCaseSensitive.IsChecked = CurrentInstance.IsCaseSensitive;
            // The null checkbox shows the inverse of IsNullHighest: checked means nulls are not
            // sorted highest.
            CheckBoxNullHighest.IsChecked = !CurrentInstance.IsNullHighest;
            dataGridView.SortKeys = CurrentInstance.SortKeys;
            dataGridView.Action = CurrentInstance;
            dataGridView.RefreshGrid();
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Checked and Unchecked both go to the same handler because WPF raises them as separate
        /// events.
        /// </summary>
        private void SetEventsToControls()
        {
            CheckBoxCaseSensitive.Checked += checkBoxCaseSensitive_CheckedChanged;
            CheckBoxCaseSensitive.Unchecked += checkBoxCaseSensitive_CheckedChanged;

            CheckBoxDistinctOnly.Checked += checkBoxDistinctOnly_CheckedChanged;
            CheckBoxDistinctOnly.Unchecked += checkBoxDistinctOnly_CheckedChanged;

            CheckBoxNullHighest.Checked += checkBoxNullHighest_CheckedChanged;
            CheckBoxNullHighest.Unchecked += checkBoxNullHighest_CheckedChanged;
        }

        private void checkBoxDistinctOnly_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.DistinctValuesOnly = CheckBoxDistinctOnly.IsChecked.GetValueOrDefault();
        }

        private void checkBoxNullHighest_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // This is the inverse of RefreshView: checked gives IsNullHighest false and unchecked
            // gives true. An indeterminate null state lifts ! to null, which is not equal to true,
            // so it also gives false.
            CurrentInstance.IsNullHighest = !CheckBoxNullHighest.IsChecked == true;
        }

        private void checkBoxCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.IsCaseSensitive = CheckBoxCaseSensitive.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// A direct cast, so an Action of another type throws InvalidCastException instead of
        /// yielding null.
        /// </summary>
        private DataflowItemDataSort CurrentInstance
            => (DataflowItemDataSort)Action;

        public System.Windows.Controls.DataGrid GetGrid()
        {
            return DataGridView;
        }
    }
}
