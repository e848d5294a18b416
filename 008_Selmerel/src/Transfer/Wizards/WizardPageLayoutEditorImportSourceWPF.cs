using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using System.Windows;
using Ext = Selmerel.WindowsControls.SelmerelDataGridWpf;
using Common = Selmerel.Core.Common;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Layout editor in import source pages have specific requirements and constraints; this
/// page adds the functionality to supported these additional constraints.
/// </summary>
[PageProperties(ImageName = "TreeLayoutPage", Title = "Layout Builder", Tooltip = "Layout Builder Properties")]
public class WizardPageLayoutEditorImportSourceWPF : WizardPageLayoutEditorWPF
{
	private IMetaObject _Layout => (ItemData as IHasLayout).Layout;
	private DataModelItemDataEntityTable _DataModelEntityItem => (ItemData as IContainsDataModelItemData).DataModelItemData;
	private byte[] _Original;

	/// <summary>
	/// Gets whether control is allowed to move to next pane
	/// </summary>
	public override bool CanMoveNext
	{
		get
		{
			if (!base.CanMoveNext)
				return false;

			// When the layout's hash differs from the one taken at activation and a data model
			// entity is present, the user is asked whether to rebuild source fields. Answering No
			// still lets the page advance, and the stored hash is not refreshed.
			if (!Common.AreEqualHash(Common.ComputeHash(_Layout), _Original)
			    && (ItemData as IContainsDataModelItemData).DataModelItemData != null
			    && InfoBoxWPF.ShowYesNoWithCaption(Localizable.Messages.RebuildSourceFieldsLayoutPromptMessage.Text, "Source Fields") == System.Windows.MessageBoxResult.Yes)
			{
				BuildDataModelEntityLayout();
			}
			return true;
		}
	}

	/// <summary>
	/// OK stays disabled on this page, so the user must leave through Next, where the layout change
	/// check runs.
	/// </summary>
	public override bool EnableOkButton => false;

	/// <summary>
	/// Called when item data is changed
	/// </summary>
	protected override void OnActionChanged()
	{
		// The hash is taken before the base handler runs, so any layout change the base makes on
		// activation is detected below.
		_Original = Common.ComputeHash((ItemData as IHasLayout)?.Layout);
		base.OnActionChanged();

		// A layout changed during activation rebuilds the entity at once, without asking, and the
		// hash is then retaken so CanMoveNext compares against the rebuilt state.
		if (!Common.AreEqualHash(Common.ComputeHash(_Layout), _Original))
		{
			BuildDataModelEntityLayout();
			_Original = Common.ComputeHash(_Layout);
		}
	}

	/// <summary>
	/// Creates a dblayout from the given layout using the layout converter
	/// and sets the layout of the source entity object
	/// </summary>
	private void BuildDataModelEntityLayout()
	{
		// Pages whose item has no data model entity have nothing to rebuild.
		if (_DataModelEntityItem == null)
			return;

		// The old fields are cleared before the converter's layout replaces the entity layout.
		_DataModelEntityItem.Layout.ClearFields();
		var entityItem = (IContainsDataModelItemData)ItemData;
		var layout = _Layout;
		var dbInfo = entityItem.DbInfo;

		var converter = new LayoutConverter();
		var dblayout = converter.CreateDbLayout(layout, dbInfo);
		_DataModelEntityItem.Layout = dblayout;
	}
}
