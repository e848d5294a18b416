/*
 * Edits the sort keys, document limit and skip count of a MongoDB source item. RefreshView
 * rebuilds the grid columns from the item's layout, binds the grid to an observable copy of
 * Filter.SortKeys, and loads the two numeric boxes. _ModifiedByRefresh is raised meanwhile, so the
 * value handlers do not write during loading. Afterwards, any change to the grid's collection, or
 * a move to another cell, copies the whole collection back into Filter.SortKeys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using SortOrder = Selmerel.Core.SortOrder;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql
{
    public partial class MongoDbSortEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        private const string _FieldName = "Field";
        private const string _SortOrder = "Sort Order";

        private ObservableCollection<SortKey> sortOrderCollection;

        public MongoDbSortEditorControlWPF()
        {
            InitializeComponent();
            selmerelDataGridView1.CurrentCellChanged += SelmerelDataGridView1_CurrentCellChanged;
            numericUpDownLimit.ValueChanged += TextBoxLimit_TextChanged;
            NumericUpDownSkip.ValueChanged += TextBoxSkip_TextChanged;
        }

        /// <summary>
        /// Edits inside a row do not change the collection itself, so moving between cells also
        /// resyncs the item's keys.
        /// </summary>
        private void SelmerelDataGridView1_CurrentCellChanged(object sender, EventArgs e)
        {
            UpdateSortKeys();
        }

        /// <summary>
        /// Action must be a DataflowItemDataSourceMongoDb, since as yields null for any other type
        /// and every member below dereferences Filter.
        /// </summary>
        protected DataflowItemDataSourceMongoDb Filter => Action as DataflowItemDataSourceMongoDb;

        private void TextBoxSkip_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            Filter.SkipDocument = (int)NumericUpDownSkip.Value.Value;
        }

        private void TextBoxLimit_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            Filter.DocumentLimit = (int)numericUpDownLimit.Value.Value;
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            _ModifiedByRefresh = true;
            BuildGrid();
            FillGrid();
            numericUpDownLimit.Value = Filter.DocumentLimit;
            NumericUpDownSkip.Value = Filter.SkipDocument;
            _ModifiedByRefresh = false;
        }

        private void FillGrid()
        {
            // A new collection is made on each refresh, and only it gets the CollectionChanged
            // handler, so rows added or removed in the grid reach the item.
            sortOrderCollection = new(Filter.SortKeys);
            selmerelDataGridView1.ItemsSource = sortOrderCollection;
            sortOrderCollection.CollectionChanged += SortOrderCollection_CollectionChanged;
        }

        private void SortOrderCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateSortKeys();
        }

        private void UpdateSortKeys()
        {
            // Clearing and then copying keeps Filter.SortKeys in grid order; for example, rows
            // [name asc, age desc] become exactly those two keys.
            Filter.SortKeys.Clear();

            sortOrderCollection.ForEach(e =>
            {
                Filter.SortKeys.Add(e);
            });
        }

        private void BuildGrid()
        {
            selmerelDataGridView1.Columns.Clear();
            // Layouts with referenced or child layouts get a tree picker for nested fields; flat
            // ones get a plain field list.
            if (Filter.OutputLayout.Referenced.Count > 0 || Filter.OutputLayout.Children.Count > 0)
            {
                GetTreeColumn();
            }
            else
            {
                GetFlatColumn();
            }

            //Add SortOrder Column
            selmerelDataGridView1.AddComboBoxColumn(_SortOrder, Enum.GetValues(typeof(SortOrder)).Cast<SortOrder>(),
                "SortOrder", false);
        }

        protected void GetTreeColumn()
        {
            var interpreter = new NetInterpreter();
            // The first referenced layout, with its children removed, is declared in an
            // interpreter whose context feeds the tree column.
            var meta = Filter.RemoveChildFromMeta(Filter.OutputLayout.Referenced[0]);
            interpreter.Declare(meta.Name, meta, true);
            selmerelDataGridView1.AddTreeViewColumn(_FieldName, "FieldName", interpreter.Context);
        }

        protected void GetFlatColumn()
        {
            selmerelDataGridView1.AddComboBoxColumn(_FieldName, GetFields(), "FieldName");
        }

        private List<string> GetFields()
        {
            var list = new List<string>();
            // Without outbound meta the field combo is left empty.
            if (Filter.OutboundMeta != null)
            {
                foreach (var item in Filter.OutboundMeta.Elements)
                {
                    list.Add(item.Name);
                }
            }
            return list;
        }
    }
}
