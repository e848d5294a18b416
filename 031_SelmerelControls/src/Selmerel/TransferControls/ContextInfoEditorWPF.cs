/*
 * Turns the inherited parameters grid into a read-only list of context entries: rows cannot be
 * added or deleted, and the columns are rebuilt so only the name and data type stay visible, both
 * read-only, while the variable type, default value and path columns are collapsed.
 */
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace Selmerel.TransferControls
{
    public class ContextInfoEditorWPF : ParametersEditorControlWPF
	{
		public ContextInfoEditorWPF() : base()
		{
			dataGridView.CanUserAddRows = false;
			dataGridView.DisplayDeleteCommand = false;
		}

		protected override void AdjustReadonlyForColumns()
		{
			// The base setup runs first so that the read-only and visibility settings below take
			// precedence over it.
			base.AdjustReadonlyForColumns();

            ParamNameColumn.IsReadOnly = true;
            DataTypeColumn.IsReadOnly = true;
			dataGridView.Columns.Clear();
			dataGridView.Columns.Add(ParamNameColumn);

			// The data type column is recreated through the grid's AddTextColumn, bound to
			// DataType and updated as each property changes.
			DataTypeColumn = dataGridView.AddTextColumn(_DataType, nameof(ObservableParameter.DataType), true, DataType.String, UpdateSourceTrigger.PropertyChanged);

            VarTypeColumn.Visibility = System.Windows.Visibility.Collapsed;
            DefaultValueColumn.Visibility = System.Windows.Visibility.Collapsed;
            ParameterPathColumn.Visibility = System.Windows.Visibility.Collapsed;
            ClearParameterPathColumn.Visibility = System.Windows.Visibility.Collapsed;
		}
	}
}
