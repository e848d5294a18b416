/*
 * Toolbar command that asks the index list editor to generate indexes automatically, reporting
 * failures in an error box.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

public class DataModelIndexListEditorControlCommandAutoGenerateIndexes : DataModelIndexListEditorControlCommandBase
{
	public override bool Enabled
	{
		get
		{
			// Besides the base checks, the instance must be a DataModelItemDataEntityTable whose
			// type is not Entity. Dimension, Fact and Conformed tables qualify, and any other
			// instance type leaves the command disabled.
			if (base.Enabled && IndexControl.CurrentInstance is DataModelItemDataEntityTable dataModelItemDataEntityTable)
			{
				return dataModelItemDataEntityTable.EntityType != Selmerel.Core.DataModelEntityType.Entity;
			}
			return false;
		}
	}

	internal DataModelIndexListEditorControlCommandAutoGenerateIndexes(DataModelIndexListEditorControlWPF control)
		: base(control)
	{
		base.Descriptor = Localizable.Commands.IndexControlAutoGenerateIndexes;
		base.ToolbarImage = IconManager.GetImage(Localizable.Images.AutoIndex);
	}

	protected override void Perform()
	{
		try
		{
			IndexControl.AutoGenerateIndexes();
		}
		catch (Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}
}
