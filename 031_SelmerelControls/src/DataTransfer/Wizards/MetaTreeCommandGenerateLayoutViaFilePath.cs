/*
 * A command that asks the layout editor to generate a layout from a file path; it is enabled when
 * the base allows it and the editor's EnableSampleAndDefaultLayoutCommand flag is set.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards;

public class MetaTreeCommandGenerateLayoutViaFilePath : MetaTreeCommandBaseWPF
{
	public MetaTreeCommandGenerateLayoutViaFilePath()
	{
		Name = "GenerateLayoutViaFilePath";
		Descriptor = Localizable.Commands.MetaTreeCommandGenerateLayoutViaFilePath;
		var img = IconManager.GetImage(Localizable.Images.GenerateLayoutViaRunRequest);
		MenuImage = ToolbarImage = img;
	}

	public override bool Enabled => base.Enabled && MetaObjectBuilderControl.EnableSampleAndDefaultLayoutCommand;

	protected override void Perform()
	{
		MetaObjectBuilderControl.GenerateLayoutViaFilePath();
	}
}
