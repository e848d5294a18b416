/*
 * Shows a data model entity table's name and lets the user choose its entity type from a filtered
 * enum combo box. The edited object is the editor's Action cast to DataModelItemDataEntityTable.
 * RefreshView raises _ModifiedByRefresh while loading, so the selection handler doesn't write the
 * loaded type back.
 */
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Controls;

public partial class DataModelEntityGeneralControlWPF : BaseDataFlowItemEditorControlWPF
{
	protected virtual DataModelItemDataEntityTable CurrentInstance => (DataModelItemDataEntityTable)Action;

	public DataModelEntityGeneralControlWPF()
	{
		InitializeComponent();
		FillCombo();
		enumComboBoxType.SelectionChanged += EnumComboBoxType_SelectedIndexChanged;
	}

	private void EnumComboBoxType_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if (!_ModifiedByRefresh)
		{
			CurrentInstance.EntityType = (DataModelEntityType)enumComboBoxType.CurrentEnumValue;
		}
	}

	private void FillCombo()
	{
		if (!_ModifiedByRefresh)
		{
			enumComboBoxType.EnumType = typeof(DataModelEntityType);
			// Only these four entity types are offered in the combo box.
			enumComboBoxType.EnumFilter = new List<object>
			{
				DataModelEntityType.Entity,
				DataModelEntityType.Dimension,
				DataModelEntityType.Fact,
				DataModelEntityType.Conformed
			};
		}
	}

	protected override void RefreshView()
	{
		base.RefreshView();
		_ModifiedByRefresh = true;
		textBoxName.Text = CurrentInstance.Name;
		enumComboBoxType.CurrentEnumValue = CurrentInstance.EntityType;
		_ModifiedByRefresh = false;
	}
}
