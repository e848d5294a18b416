/*
 * Shows a two-column grid that pairs each input column's name, read-only, with an editable value
 * expression, built from a list of columns and a parallel list of expression nodes. BuildGrid
 * clears the columns, binds the grid to Items and adds one row per column. When a cell edit ends,
 * the row's expression is parsed; if that succeeds it is converted and written back to the row.
 * CellValueChanged then reports the control index, row index and expression to listeners, even
 * after a parse failure, in which case the text as typed is sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.Persistence;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls
{
    /// <summary>
    /// Interaction logic for NormalizeInputLayoutControlWPF.xaml
    /// </summary>
    public partial class NormalizeInputLayoutControlWPF
    {
        private ObservableCollection<NameExpressionViewModel> Items { get; } = new ObservableCollection<NameExpressionViewModel>();
        public NetInterpreter InterpreterParam { get; set; } = new NetInterpreter();
        /// <summary>
        /// Passed back unchanged in every CellValueData, so listeners can tell which instance of
        /// this control raised the event.
        /// </summary>
        public int ControlIndex;
        public event EventHandler<CellValueData> CellValueChanged;

        public NormalizeInputLayoutControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            SetEventsToControls();
        }

        #region Event Handlers
        private void SetEventsToControls()
        {
            DataGridView.CellEditEnding += DataGridViewOnCellEndEdit;
        }

        private void DataGridViewOnCellEndEdit(object sender,
            System.Windows.Controls.DataGridCellEditEndingEventArgs gridViewCellEventArgs)
        {
            var nameExpressionViewModel = gridViewCellEventArgs.Row.Item as NameExpressionViewModel;
            var index = DataGridView.Items.IndexOf(nameExpressionViewModel);
            // A null expression is parsed and reported as an empty string.
            var expression = nameExpressionViewModel.Expression ?? string.Empty;
            var parser = new ExpressionParser(expression);

            try
            {
                // If parsing throws, the catch leaves both the local expression and the row's
                // Expression as typed, and the finally still raises the event.
                parser.ParseExpression();
                expression = DataPrepExpressionBoxWPF.AtlTextToExpressionText(expression);
                nameExpressionViewModel.Expression = expression;
            }
            catch (Exception)
            {

            }
            finally
            {
                // The index is the row's position among the grid's items, matching the column
                // order used in AddRows.
                var data = new CellValueData(ControlIndex, index, expression);
                CellValueChanged?.Invoke(sender, data);
            }
        }
        #endregion

        #region Build Grid

        DataGridColumn BuildExpressionBoxColumn()
        {
            // InterpreterParam is read when the column is built, so it has to be set before
            // BuildGrid is called.
            return DataGridView.AddExpressionColumn("Value", "Expression",
                InterpreterParam, false);
        }

        DataGridColumn BuildDataGridViewTextBoxColumn()
        {
            var column = DataGridView.AddTextColumn(
                "Name", 
                "DatasetName", 
                false, DataType.String, UpdateSourceTrigger.PropertyChanged);
            
            // Column names are display only; only the expression column can be edited.
            column.IsReadOnly = true;
            return column;
        }

        void ConfigureDataGridView()
        {
            // Rows come only from AddRows; the grid offers no blank row for new entries.
            DataGridView.CanUserAddRows = false;
        }

        public void BuildGrid(List<AtlExpression> nodes, List<AtlColumn> columns)
        {
            DataGridView.Columns.Clear();
            DataGridView.ItemsSource = Items;
            
            BuildDataGridViewTextBoxColumn();
            BuildExpressionBoxColumn();
            ConfigureDataGridView();
            AddRows(nodes, columns);
        }

        private void AddRows(
            IReadOnlyCollection<AtlExpression> nodes,
            IReadOnlyCollection<AtlColumn> columns)
        {
            // Nodes pair with columns by position; a column with no node gets an empty identifier,
            // so three columns and two nodes give a third row with an empty expression, and extra
            // nodes are ignored.
            AtlExpression CoalesceNode(int columnIndex)
            {
                return columnIndex <= nodes.Count - 1
                    ? nodes.GetAt(columnIndex)
                    : new AtlExpression(new AeIdentifier(string.Empty));
            }

            for (var columnIndex = 0; columnIndex < columns.Count; columnIndex++)
            {
                var atlColumn = columns.GetAt(columnIndex);
                var node = CoalesceNode(columnIndex);

                // The row shows the column name's token text.
                var datasetName = atlColumn.Name.Token;
                var expression = node.Expression;
                var nameExpressionViewModel = new NameExpressionViewModel
                {
                    DatasetName      = datasetName,
                    Expression       = expression.Expression
                };
                
                Items.Add(nameExpressionViewModel);
            }
        }

        #endregion
    }
   }
