/*
 * A command that deletes the selected REST parameter rows from the editor grid; it does nothing
 * when the editor is not a RestLayoutEditorControlWPF.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards;

public class MetaTreeCommandDeleteGridRowWPF : MetaTreeCommandBaseWPF
{
	public MetaTreeCommandDeleteGridRowWPF()
	{
		Name = "DeleteGridRow";
		Descriptor = Commands.MetaTreeCommandDeleteGridRow;

		var img = IconManager.GetImage(Images.Remove16);
		MenuImage = ToolbarImage = img;
	}

	/// <summary>
	/// With a null LayoutSource, Count becomes null and "null &gt; 0" is false, so the command is
	/// disabled.
	/// </summary>
	public override bool Enabled => base.Enabled && MetaObjectBuilderControl.LayoutSource?.Count > 0;

	protected override void Perform()
	{
        (MetaObjectBuilderControl as RestLayoutEditorControlWPF)?.DeleteSelectedRestParameterRows(MetaObjectBuilderControl.dataGridView);
	}
}
