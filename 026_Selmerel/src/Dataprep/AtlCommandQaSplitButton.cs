/*
 * Toolbar split button for generating test flows that is always enabled; Perform does nothing, so
 * the button only carries its label and icon.
 */
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.Dataprep;

public class AtlCommandQaSplitButton : AtlToolbarCommandBase
{
    public AtlCommandQaSplitButton()
    {
        Descriptor = Localizable.Commands.DeploymentCommandGenerateTestFlow;
        var icon = GetImage(Localizable.Images.GenerateTestFlow);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
    }
}
