/*
 * Edits a tree-node query dataflow item: a grid of sort keys, a filter and a distinct-value
 * expression, a choice of returning the first N, the last N, the item at a position or all items,
 * and a case-sensitivity flag. RefreshView loads the item into the controls. It builds the grid
 * columns, then the rows from the item's sort keys, and gives each expression box its own
 * interpreter. While it runs, the _ModifiedByRefresh flag is set, and most change handlers check
 * that flag so that loading values does not write them straight back. Outside a refresh, the
 * handlers copy each edited value into the item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer
{
    public partial class TreeNodeQueryEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// The edited item, cast from the base class's Action on each access; if Action is of
        /// another type the cast throws InvalidCastException.
        /// </summary>
        private DataflowItemDataTreeNodeQuery CurrentInstance => (DataflowItemDataTreeNodeQuery)Action;

        /// <summary>
        /// Binding path of the field column; it must match the TreeNodeViewModel.Field property
        /// name.
        /// </summary>
        private const string _FieldName = "Field";
        private const string _SortOrderHeader = "Sort Order";
        /// <summary>
        /// Binding path of the sort-order column, unlike the spaced header text above it; it must
        /// match TreeNodeViewModel.SortOrder.
        /// </summary>
        private const string _SortOrder = "SortOrder";

        /// <summary>
        /// Row source of the grid, set as ItemsSource in BuildGrid and refilled in place by
        /// FillGrid, so the grid follows adds and removes.
        /// </summary>
        private ObservableCollection<TreeNodeViewModel> TreeNodeItems = new ObservableCollection<TreeNodeViewModel>();  

        public TreeNodeQueryEditorControlWPF()
        {
            InitializeComponent();

            // PreviewKeyDown sees the Delete key before the grid handles it, so the row is removed
            // through the bound collection.
            dataGridView.PreviewKeyDown += DataGrid_PreviewKeyDown;

            expressionBoxFilter.ExpressionChanged += expressionBox_ExpressionChanged;
            expressionBoxDistinct.ExpressionChanged += expressionBoxDistinct_ExpressionChanged;

            groupBoxExpression1.SizeChanged += GroupBoxExpression1_SizeChanged;
            groupBoxExpression2.SizeChanged += GroupBoxExpression2_SizeChanged;

            numericUpDownFirstNItems.ValueChanged += numericUpDownFirstNItems_ValueChanged;
            numericUpDownItemPosition.ValueChanged += numericUpDownItemPosition_ValueChanged;
            numericUpDownLastNItems.ValueChanged += numericUpDownLastNItems_ValueChanged;
            checkBoxCaseSensitive.Checked += checkBoxCaseSensitive_CheckedChanged;
            checkBoxCaseSensitive.Unchecked += checkBoxCaseSensitive_CheckedChanged;
        }

        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Delete with a selected row acts; the row leaves TreeNodeItems and the
            // observable collection removes it from the grid.
            if (e.Key == Key.Delete)
            {
                if (dataGridView.SelectedItem != null)
                {
                    TreeNodeItems.Remove((TreeNodeViewModel)dataGridView.SelectedItem);
                }
            }
        }

        private void expressionBox_ExpressionChanged(object sender, EventArgs e)
        {
            // Skips the write-back while RefreshView is assigning the stored text to the box.
            if (_ModifiedByRefresh) return;

            CurrentInstance.FilterExpressionText = expressionBoxFilter.Text;
        }

        private void expressionBoxDistinct_ExpressionChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.DistinctValueExpressionText = expressionBoxDistinct.Text;
        }

        private void GroupBoxExpression1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The editor keeps a fixed height of 120 and is 50 narrower than its group box; for
            // example, a 400-wide group gives a 350-wide editor.
            expressionBoxFilter.SetRuleEditorHeightandWidth(120, groupBoxExpression1.ActualWidth - 50);
        }

        private void GroupBoxExpression2_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            expressionBoxDistinct.SetRuleEditorHeightandWidth(120, groupBoxExpression2.ActualWidth - 50);
        }
        /// <summary>
        /// The clicked radio is mapped to one of the literals in HandleReturnTypeChange, so its
        /// displayed text does not affect the choice.
        /// </summary>
        private void radioButton_Clicked(object sender, EventArgs e)
        {
	        if (sender is RadioButton radioButton)
	        {
		        HandleReturnTypeChange(radioButton == radioButtonReturnFirstN ? "First"
			        : radioButton == radioButtonReturnLastN ? "Last"
			        : radioButton == radioButtonReturnItemAtPosition ? "Item at Position"
			        : radioButton == radioButtonReturnAll ? "All Items"
			        : radioButton.Content.ToString());
	        }
        }

        private void numericUpDownFirstNItems_ValueChanged(object sender, EventArgs e)
        {
	        // Without this guard, loading the stored count during RefreshView would raise this
	        // handler and store the value again.
	        if (_ModifiedByRefresh)
	        {
		        return;
	        }

	        // Shares MaxItemsToReturn with the last-N box, so whichever box changed most recently
	        // sets the count. The box must hold a value, since Nullable.Value throws when it is
	        // empty.
	        CurrentInstance.MaxItemsToReturn = (int)numericUpDownFirstNItems.Value.Value;
        }

        private void numericUpDownItemPosition_ValueChanged(object sender, EventArgs e)
        {
	        CurrentInstance.ItemPosition = (int)numericUpDownItemPosition.Value.Value;
        }

        private void numericUpDownLastNItems_ValueChanged(object sender, EventArgs e)
        {
	        if (_ModifiedByRefresh)
	        {
		        return;
	        }

	        // Writes the same MaxItemsToReturn field as the first-N handler.
	        CurrentInstance.MaxItemsToReturn =  (int)numericUpDownLastNItems.Value.Value;
        }

        private void checkBoxCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
	        if (_ModifiedByRefresh)
	        {
		        return;
	        }

	        // An unset (null) check state counts as not case sensitive.
	        CurrentInstance.IsCaseSensitive = checkBoxCaseSensitive.IsChecked.GetValueOrDefault();
        }

        private void FillGrid()
        {
            // Stale keys are pruned only when the layout has no referenced and no child items. If
            // OutboundMeta is null, GetFields is empty and every sort key is removed here.
            if (CurrentInstance.Layout.Referenced.Count == 0 && CurrentInstance.Layout.Children.Count == 0)
            {
			// Get all field names from the outbound meta
			// Get all sort keys in a temp list to identify outdated keys 
			var fieldNames = GetFields();
	            var expiredSortKeys = new List<SortKey>();

	            foreach (var key in CurrentInstance.SortKeys)
                {
                    // For example, with sort keys on A and B and outbound fields A and C, only B
                    // is marked expired.
                    if (!fieldNames.Contains(key.FieldName))
                    {
                        expiredSortKeys.Add(key);
                    }
                }

				// Add outdated keys to a temp list then traverse the outdated key list and remove them from SortKeys in one go 
	            // as it can cause an InvalidOperationException if they are removed in the first foreach iteration
                foreach (var expiredSortKey in expiredSortKeys)
                {
                    CurrentInstance.SortKeys.Remove(expiredSortKey); 
                }
            }

	        // Rows are rebuilt from SortKeys, so the grid shows the pruned list and each order as
	        // its enum name, which matches the names offered by the sort-order combo column.
	        TreeNodeItems.Clear();
	        foreach (var sortKey in CurrentInstance.SortKeys)
	        {
				TreeNodeItems.Add(new TreeNodeViewModel()
				{
					Field = sortKey.FieldName,
					SortOrder = sortKey.SortOrder.ToString()
				});
	        }   
        }

        private void BuildGrid()
        {
            // Columns are defined by hand so that only the field and sort-order combo columns
            // appear, with no extra columns generated from the view model.
            dataGridView.AutoGenerateColumns = false;
            dataGridView.Columns.Clear();

            // The field choices come from the outbound meta at the time the grid is built.
            dataGridView.AddComboBoxColumn(_FieldName, GetFields(), _FieldName);
	        dataGridView.AddComboBoxColumn(_SortOrderHeader, EnumProcessor.GetNames(typeof(SortOrder)), _SortOrder);

            dataGridView.ItemsSource = TreeNodeItems;
        }
        private NetContext GetNetContext()
        {
            // Returns the context of a fresh interpreter in which the layout is declared under its
            // own name.
            var ni = new NetInterpreter(false);
            ni.Declare(CurrentInstance.Layout.Name, CurrentInstance.Layout, true);
            return ni.Context;
        }
        private List<string> GetFields()
        {           
	        var fieldNames = new List<string>();
            // With no outbound meta the list is empty, which leaves the field combo with no
            // choices.
            if (CurrentInstance.OutboundMeta != null)
            {
                foreach (var Element in CurrentInstance.OutboundMeta.Elements) 
                {
                    fieldNames.Add(Element.Name);
                }
            }

            return fieldNames;
        }
        private void HandleReturnTypeChange(string RadioButtonName)
        {
            // An unmatched name falls through the switch and changes nothing, and nothing changes
            // at all during a refresh.
            if (_ModifiedByRefresh || string.IsNullOrWhiteSpace(RadioButtonName)) return;
			switch (RadioButtonName)
            {
                case "First":
                    CurrentInstance.ItemReturnType = TreeNodeQueryReturnType.ReturnFirstN;
                    // All has no numeric box, so in that case all three boxes end up disabled.
                    SetNumericUpDownEnableDisable(First: true, Last: false, ItemAtPosition: false, All: false);
                    break;

                case "Last":
                    CurrentInstance.ItemReturnType = TreeNodeQueryReturnType.ReturnLastN;
                    SetNumericUpDownEnableDisable(First: false, Last: true, ItemAtPosition: false, All: false);
                    break;

                case "Item at Position":
                    CurrentInstance.ItemReturnType = TreeNodeQueryReturnType.ReturnNthRecord;
                    SetNumericUpDownEnableDisable(First: false, Last: false, ItemAtPosition: true, All: false);
                    break;

                case "All Items":
                    CurrentInstance.ItemReturnType = TreeNodeQueryReturnType.ReturnAll;
                    SetNumericUpDownEnableDisable(First: false, Last: false, ItemAtPosition: false, All: true);
                    break;

            }
        }

        private void SetNumericUpDownEnableDisable(bool First, bool Last, bool ItemAtPosition, bool All)
        {
            // Only the box of the chosen mode stays editable.
            numericUpDownFirstNItems.IsEnabled = First;
            numericUpDownLastNItems.IsEnabled = Last;
            numericUpDownItemPosition.IsEnabled = ItemAtPosition;

            // The radio states are set here as well, so that choosing a mode in code keeps exactly
            // one button checked.
            radioButtonReturnFirstN.IsChecked = First;
            radioButtonReturnLastN.IsChecked = Last;
            radioButtonReturnItemAtPosition.IsChecked = ItemAtPosition;
            radioButtonReturnAll.IsChecked = All;

        }

	    protected override void LocalizeStrings()
	    {
		    base.LocalizeStrings();

		    // Localized labels replace the button text, which is why radioButton_Clicked
		    // identifies buttons by reference.
		    radioButtonReturnItemAtPosition.Content = Localizable.Controls.TreeNodeQueryEditorControl_radioButtonReturnItemAtPosition_Text;
		    radioButtonReturnAll.Content = Localizable.Controls.TreeNodeQueryEditorControl_radioButtonReturnAll_Text;
		    radioButtonReturnFirstN.Content = Localizable.Controls.TreeNodeQueryEditorControl_radioButtonReturnFirstN_Text;
		    radioButtonReturnLastN.Content = Localizable.Controls.TreeNodeQueryEditorControl_radioButtonReturnLastN_Text;
		    checkBoxCaseSensitive.Content = Localizable.Controls.TreeNodeQueryEditorControl_checkBoxCaseSensitive_Text;
	    }

	    protected override void RefreshView()
        {
            base.RefreshView();
            // Set after base.RefreshView and cleared at the end, so that every control assignment
            // below is ignored by the guarded handlers.
            _ModifiedByRefresh = true;

            BuildGrid();
            FillGrid();

            //Filter Box
            NetInterpreter Interpreter = new NetInterpreter(false);
            Interpreter.Declare(CurrentInstance.Name, CurrentInstance.Layout.Meta, true);
            expressionBoxFilter.Interpreter = Interpreter;
            expressionBoxFilter.Text = CurrentInstance.FilterExpressionText;

            //Distinct Box
            NetInterpreter Interpreter1 = new NetInterpreter(false);
            Interpreter1.Declare(CurrentInstance.Name, CurrentInstance.Layout.Meta, true);
            expressionBoxDistinct.Interpreter = Interpreter1;
            expressionBoxDistinct.Text = CurrentInstance.DistinctValueExpressionText;

            //Numeric
            radioButtonReturnAll.IsChecked = CurrentInstance.ItemReturnType == TreeNodeQueryReturnType.ReturnAll;
            radioButtonReturnFirstN.IsChecked = CurrentInstance.ItemReturnType == TreeNodeQueryReturnType.ReturnFirstN;
            radioButtonReturnLastN.IsChecked = CurrentInstance.ItemReturnType == TreeNodeQueryReturnType.ReturnLastN;

            // Counts are loaded only into the box of the active mode, because both boxes share
            // MaxItemsToReturn.
            if (CurrentInstance.ItemReturnType == TreeNodeQueryReturnType.ReturnFirstN)
            {
                numericUpDownFirstNItems.Value = CurrentInstance.MaxItemsToReturn;
                
            }
            // IsChecked was just set from a bool, so .Value cannot be null here.
            numericUpDownFirstNItems.IsEnabled = radioButtonReturnFirstN.IsChecked.Value;

            //Last
            if (CurrentInstance.ItemReturnType == TreeNodeQueryReturnType.ReturnLastN)
            {
                numericUpDownLastNItems.Value = CurrentInstance.MaxItemsToReturn;               
            }
            numericUpDownLastNItems.IsEnabled = radioButtonReturnLastN.IsChecked.Value;


            //Position
            radioButtonReturnItemAtPosition.IsChecked = CurrentInstance.ItemReturnType == TreeNodeQueryReturnType.ReturnNthRecord;
            // The position is loaded whatever the mode, unlike the two counts above.
            numericUpDownItemPosition.Value = CurrentInstance.ItemPosition;
            numericUpDownItemPosition.IsEnabled = radioButtonReturnItemAtPosition.IsChecked.Value;

            //CheckBox
            checkBoxCaseSensitive.IsChecked = CurrentInstance.IsCaseSensitive;

            _ModifiedByRefresh = false;
        }
    }

    /// <summary>
    /// One grid row: a field name and a sort-order name, both held as strings.
    /// </summary>
    public class TreeNodeViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private string _field;
        private string _sortOrder;

        /// <summary>
        /// Raising PropertyChanged lets the grid refresh a cell when code sets a property.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Field
        {
            get => _field;
            set
            {
                _field = value;
                // Notification is raised on every set, even when the value is unchanged.
                OnPropertyChanged(nameof(Field));
            }
        }
        public string SortOrder
        {
            get => _sortOrder;
            set
            {
                _sortOrder = value;
                // Holds the enum name as text; FillGrid fills it from SortOrder.ToString.
                OnPropertyChanged(nameof(SortOrder));
            }
        }
    }
}
