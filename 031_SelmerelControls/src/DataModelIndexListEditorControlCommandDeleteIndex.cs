/*
 * Toolbar command that asks the index list editor to delete the selected index, reporting failures
 * in an error box.
 */
using System;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

public class DataModelIndexListEditorControlCommandDeleteIndex : DataModelIndexListEditorControlCommandBase
{
	public override bool Enabled
	{
		get
		{
			// Enabled is overridden without calling the base, so only the selection matters: the
			// command is enabled when an index is selected and that index is not the primary key
			// constraint.
			Selmerel.Core.Index selectedIndex = IndexControl.SelectedIndex;
			if (selectedIndex != null)
			{
				return !selectedIndex.IsPrimaryKeyConstraint;
			}
			return false;
		}
	}

	internal DataModelIndexListEditorControlCommandDeleteIndex(DataModelIndexListEditorControlWPF control)
		: base(control)
	{
		base.Descriptor = Localizable.Commands.IndexControlDeleteIndex;
		base.ToolbarImage = IconManager.GetImage(Localizable.Images.DelIndex);
	}

	protected override void Perform()
	{
		try
		{
			IndexControl.DeleteIndex();
		}
		catch (Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}
}
