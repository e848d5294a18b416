/*
 * Action-role command for the Singleton role. It applies to any document that is not a workflow
 * document, and the workflow variant reverses this check.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandMarkSingleton : FlowCommandActionRole
{
    public FlowCommandMarkSingleton()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.FlowCommandMarkSingleton;
    }

    public override FlowActionRole Role => FlowActionRole.Singleton;
    public override bool IsApplicable(FlowDocument document) => !(document is WorkflowDocumentBase);

}
