/*
 * Toolbar command that asks the index list editor to add an index, showing any exception in an
 * error box instead of letting it leave the command.
 */
using System;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

public class DataModelIndexListEditorControlCommandAddIndex : DataModelIndexListEditorControlCommandBase
{
	internal DataModelIndexListEditorControlCommandAddIndex(DataModelIndexListEditorControlWPF control)
		: base(control)
	{
		base.Descriptor = Localizable.Commands.IndexControlAddIndex;
		base.ToolbarImage = IconManager.GetImage(Localizable.Images.AddIndex);
	}

	protected override void Perform()
	{
		try
		{
			IndexControl.AddIndex();
		}
		catch (Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}
}
