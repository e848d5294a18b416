/*
 * Edits the lookup conditions of a SQL map-with-conditions item in a grid with columns for the
 * database element, the operator and the input element. RefreshView builds the columns, then binds
 * the grid to a new ObservableCollection that holds the item's conditions. When the control
 * unloads, ValidateRows empties the item's condition list and rebuilds it from the grid rows.
 * During that rebuild, each complete row becomes a new condition, and any row that fails IsValid
 * against the layout gets an error message. The grid keeps its own collection, so emptying the
 * item's list does not empty the rows being read back.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    public partial class LookupConditionsControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// These start as placeholder columns, and BuildGrid replaces each one with the column the
        /// grid creates.
        /// </summary>
        private DataGridComboBoxColumn InputElementsColumn { get; set; } = new DataGridComboBoxColumn();
        private DataGridComboBoxColumn OutpuElementsColumn { get; set; } = new DataGridComboBoxColumn();
        private DataGridComboBoxColumn OperatorColumn { get; set; } = new DataGridComboBoxColumn();
        public DataflowItemDataSqlMapWithConditions CurrentInstance
            => Action as DataflowItemDataSqlMapWithConditions;

        public LookupConditionsControlWPF()
        {
            InitializeComponent();
            // Validation runs on unload, which is the point where the grid rows are copied back
            // into the model.
            lookConditionControlWPF.Unloaded += LookConditionControl_Unloaded;
        }

        private void LookConditionControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ValidateRows();
        }

        private void ClearLookupConditions()
        {
            // Only the model list is cleared, because FillGrid gave the grid its own collection to
            // iterate.
            CurrentInstance.LookupConditions.Clear();
        }

        private void UpdateLookupConditions()
        {
            foreach (var item in selmerelDataGridView.ItemsSource)
            {
                var lookupCondition = CreateLookupConditionFromItem(item);

                if (lookupCondition is null)
                    continue;

                // A condition is kept even when invalid; it is still added and its row only gets a
                // message.
                AddLookupCondition(lookupCondition, item);
            }
        }

        private void AddLookupCondition(LookupCondition lookupCondition, object item)
        {
            CurrentInstance.LookupConditions.Add(lookupCondition);
            // The check runs against the item's Layout, and an empty message leaves the row
            // unmarked.
            if (!lookupCondition.IsValid(CurrentInstance.Layout, out var errorMessage))
            {
                DisplayRowErrorMessage(item, errorMessage);
            }
        }

        private void DisplayRowErrorMessage(object item, string message)
        {
            // ContainerFromItem returns null for rows with no generated container, so those rows
            // get no message.
            var row = (DataGridRow)selmerelDataGridView.ItemContainerGenerator.ContainerFromItem(item);
            if (row != null && !string.IsNullOrEmpty(message))
                row.SetRowErrorMessage(message);
        }

        private LookupCondition CreateLookupConditionFromItem(object item)
        {
            if (item is null)
                return null;

            // The cast throws if a grid item is not a LookupCondition.
            var lookupCondition = (LookupCondition)item;

            var outputColumnName = lookupCondition.DbElementName;
            // The operator is turned into its name and parsed back, so a value with no matching
            // LookupOperator name causes the row to be dropped.
            var lookupOperator = EnumProcessor.GetName(lookupCondition.Operator);
            var inputColumnName = lookupCondition.InputElementName;

            // Rows with a missing database or input element name return null, and the caller skips
            // them.
            if (outputColumnName != null && inputColumnName != null &&
                Enum.TryParse(lookupOperator, out LookupOperator operatorEnum))
            {
                return new LookupCondition
                {
                    Operator = operatorEnum,
                    InputElementName = inputColumnName,
                    DbElementName = outputColumnName
                };
            }

            return null;
        }

        private string GetComboBoxText(DataGridRow row, int columnIndex)
        {
            var comboBoxCell = selmerelDataGridView.Columns[columnIndex].GetCellContent(row);
            return (comboBoxCell as ComboBox)?.Text;
        }

        private void BuildGrid()
        {
            selmerelDataGridView.Columns.Clear();
            // Header texts here are literal, and LocalizeStrings replaces them on whichever column
            // objects exist when it runs.
            OutpuElementsColumn = selmerelDataGridView.AddComboBoxColumn("Database Element Name", GetOutFields(), "DbElementName", false);
            OperatorColumn = selmerelDataGridView.AddComboBoxColumn("Operator", Enum.GetValues(typeof(LookupOperator)), "Operator", false);
            InputElementsColumn = selmerelDataGridView.AddComboBoxColumn("Input Element", GetInFields(), "InputElementName", false);

            // This binding to the live model list is replaced at once by FillGrid in RefreshView.
            selmerelDataGridView.ItemsSource = CurrentInstance.LookupConditions;

            // The input column's items are replaced by GetInputFields, which needs no inbound
            // metadata.
            InputElementsColumn.ItemsSource = GetInputFields();
            OperatorColumn.Width = 100;
            InputElementsColumn.MinWidth = 200;
            // Both name columns share the leftover width equally as star columns and never shrink
            // below 200, while the operator column stays at 100.
            InputElementsColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            OutpuElementsColumn.MinWidth = 200;
            OutpuElementsColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        }

        private List<string> GetOutFields()
        {
            List<string> fieldNames = new List<string>();

            // With no outbound metadata, the database column offers no choices.
            if (CurrentInstance.OutboundMeta == null)
            {
                return fieldNames;
            }

            fieldNames.AddRange(CurrentInstance.OutboundMeta.Elements.Cast<IMetaElement>()
                .Select(element => element.Name));

            return fieldNames;
        }

        private List<string> GetInFields()
        {
            List<string> fieldNames = new List<string>();

            if (CurrentInstance.InboundMeta == null)
            {
                return fieldNames;
            }

            // The names come from layout fields with the THISOBJECT role, not from InboundMeta,
            // which only decides whether any names are returned.
            fieldNames.AddRange(CurrentInstance.Layout.Fields.Cast<BaseField>()
                .Where(field => field.FieldRoles.HasFlag(FieldRoles.THISOBJECT))
                .Select(field => field.Name));

            return fieldNames;
        }

        private List<string> GetInputFields()
        {
            var fields = new List<string>();

            // The filter matches GetInFields, but here there is no inbound-metadata check.
            foreach (BaseField field in CurrentInstance.Layout.Fields)
            {
                if (field.FieldRoles.HasFlag(FieldRoles.THISOBJECT))
                    fields.Add(field.Name);
            }

            return fields;
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            // The flag is set only after the base refresh, so events raised inside the base
            // refresh are not suppressed by it.
            _ModifiedByRefresh = true;

            BuildGrid();
            FillGrid();

            _ModifiedByRefresh = false;
        }

        public void FillGrid()
        {
            // The copy separates grid rows from the model list, so ValidateRows can clear the list
            // and still read every row back.
            selmerelDataGridView.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<LookupCondition>(CurrentInstance.LookupConditions);
        }

        public void ValidateRows()
        {
            // The order matters here: rebuilding without clearing first would append duplicates of
            // every existing condition.
            ClearLookupConditions();

            UpdateLookupConditions();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            OutpuElementsColumn.Header = Localizable.Controls.LookupConditionsControl_ColumnDbElementName_HeaderText;
            OperatorColumn.Header = Localizable.Controls.LookupConditionsControl_ColumnOperator_HeaderText;
            InputElementsColumn.Header = Localizable.Controls.LookupConditionsControl_ColumnInputElement_HeaderText;
        }
    }
}
