/*
 * Multi-select grid that lists data-model entity tables with a checkbox, a name and an entity-type
 * text, built on MultiSelectGridBaseWPF. Assigning AllItems clears the grid's columns, filter,
 * sort, search text and data, then repopulates through the base class's PopulateEntities. Rows
 * live in the base's DtSource table, indexed by the Columns enum, and the bound view is sorted by
 * name. The search box filters on name or entity type, and SelectedItems returns the base's
 * selected items cast to entity tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
    public class MultiSelectEntityGridWPF :MultiSelectGridBaseWPF
    {
        // DtSource column order: the base grid's select, name and tag columns, then the entity type.
        private enum Columns { IsSelected, Name, Entities, EntityType }

        private List<object> _allItems = new();
        public MultiSelectEntityGridWPF()
        {

        }

        /// <summary>
        /// Each selected item is cast to DataModelItemDataEntityTable, so a selected item of any
        /// other type throws InvalidCastException.
        /// </summary>
        public override List<object> SelectedItems => SelectedEntities.ToList<object>();
        
        public override List<object> AllItems
        {
            get
            {
                return _allItems;
            }
            set
            {
                // Clearing comes before repopulating, so the grid's columns and DtSource's rows
                // from the previous list are emptied before the new list is added.
                _allItems = value;
                ClearResources();
                PopulateEntities();
            }
        }

        private List<DataModelItemDataEntityTable> _selectedEntities;
        private List<DataModelItemDataEntityTable> SelectedEntities => GetSelectedItems().Cast<DataModelItemDataEntityTable>().ToList();

        protected override void AddColumns()
        {
            // The base columns are added first, which puts EntityType at index 3 in DtSource, the
            // position Columns.EntityType expects.
            base.AddColumns();

            var entityTypeColumn = new ColumnData();
            entityTypeColumn.Name = "EntityType";
            entityTypeColumn.DataPropertyName = entityTypeColumn.Name;
            entityTypeColumn.Width = 300;
            entityTypeColumn.ReadOnly = true;
            DtSource.Columns.Add("EntityType", typeof(string));
            dataGridView.Columns.Add(dataGridView.CreateAdvancedTextBoxColumn(entityTypeColumn));
        }

        protected override void BindEntities()
        {
            try
            {
                // The cast assumes every item is a DataModelItemDataEntityTable. A
                // TransferException skips only that entity's row, and the grid is still bound.
                foreach (DataModelItemDataEntityTable dataEntity in _allItems)
                {
                    try
                    {
                    var row = DtSource.NewRow();
                    row[(int)Columns.IsSelected] = false;
                    row[(int)Columns.Name] = dataEntity.Name;
                    row[(int)Columns.Entities] = dataEntity;
                    row[(int)Columns.EntityType] = EnumProcessor.GetDescription(dataEntity.EntityType);

                    DtSource.Rows.Add(row);
                    // VisibleTablesInGrid records each added entity by its ToString text. An
                    // entity whose row throws TransferException before this line is not recorded.
                    VisibleTablesInGrid.Add(dataEntity.ToString());
                    }
                    catch(TransferException e)
                    {
                    }
                }
            }
            catch(TransferException e)
            {
            }

            // The view is bound only after every row is added, and it is sorted by Name. The final
            // row count goes to SetEmptyGridLayout, so a list in which every entity failed still
            // reaches it with 0.
            dataGridView.ItemsSource = DtSource.AsDataView();
            dataGridView.SortString = $"[Name] ASC";
            SetEmptyGridLayout(DtSource.Rows.Count);
        }

        protected override string GetSearchFilter()
        {
            if (string.IsNullOrEmpty(searchTextBox.Text))
                return string.Empty;
            // Single quotes are removed so they cannot end the filter literal, and '[' is escaped
            // as "[[]" (and '%', '*' likewise) so the LIKE pattern reads it literally. "a'b[" becomes "%ab[[]%".
            var query = "%" + EscapeLike(searchTextBox.Text.Replace("'", "")) + "%";

            // The same pattern is applied to the entity-type text and to the base's ColName
            // column, so a match in either one keeps the row.
            return $"(([EntityType] LIKE ('{query}')) OR ([{ColName}] LIKE ('{query}'))) ";
        }

        public override void MarkGridsAsSelected(string[] selectedGrid)
        {
            // Rows are matched on column 1, the Name column, by equality with any entry of
            // selectedGrid. Matching rows get their checkbox set; other rows are left as they are.
            foreach (DataRowView row in dataGridView.ItemsSource.Cast<DataRowView>().Where(r => r[1] != null && selectedGrid.Contains(r[1])))
            {
                row[(int)Columns.IsSelected] = true;
            }
        }

        protected override void ClearResources()
        {
            // Empties the grid's columns, filter and sort, the search text, the DataSet's table
            // list and DtSource's rows. DtSource keeps its column schema.
            dataGridView.Columns.Clear();
            dataGridView.ClearFilter();
            dataGridView.ClearSort();
            searchTextBox.Clear();
            DataSet?.Tables.Clear();
            DtSource?.Clear();
        }
    }
}
