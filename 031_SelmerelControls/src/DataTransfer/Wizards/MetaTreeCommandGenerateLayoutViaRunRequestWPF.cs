/*
 * An async command that awaits the editor's GenerateLayoutViaRunRequestSelected; it has no Enabled
 * override of its own, so its availability comes from the base command.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Threading.Tasks;

namespace Selmerel.Controls.DataTransfer.Wizards;

public class MetaTreeCommandGenerateLayoutViaRunRequestWPF : MetaTreeCommandBaseWPF
{
	public MetaTreeCommandGenerateLayoutViaRunRequestWPF()
	{
		Name = "GenerateLayoutViaRunRequest";
		Descriptor = Localizable.Commands.MetaTreeCommandGenerateLayoutViaRunRequest;
		var img = IconManager.GetImage(Localizable.Images.GenerateLayoutViaRunRequest);
		MenuImage = ToolbarImage = img;

		IsAsync = true;
    }

	protected override async Task PerformAsync()
	{
		await MetaObjectBuilderControl.GenerateLayoutViaRunRequestSelected();
	}
}
