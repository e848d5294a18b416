using Selmerel.Localization;

namespace Selmerel.TransferControls;

/// <summary>
/// Parent entry for the diagram background context menu; always shown.
/// </summary>
public class FlowCommandGeneralContainerDiagram : FlowCommandBase
{
	public FlowCommandGeneralContainerDiagram(LocalizableCommand descriptor)
	{
		Descriptor = descriptor;
	}
    public override bool PopupEnabled => true;

    protected override void Perform()
	{
        //This command only serves as a container for other commands
        //that are on diagram when diagram is right clicked
    }
}
