/*
 * Wizard page that hosts the agent-call editor. Its CanMoveNext getter validates the agent file
 * path and, when it is valid, builds the item's layout before the wizard may advance.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Controls;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.DataTransfer.Wizards
{
    [PageProperties(
        ImageName = "MapPage",
        Title = $"Start Agent Job",
        Tooltip = $"Start Agent Job"
    )]
    public class WizardPageAiAgent : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(EditorControlAgentCallWPF);

        public override bool CanMoveNext
        {
            get
            {
                // The getter has side effects. An invalid path shows a validation message each
                // time it is read, and a valid one runs BuildLayout. ItemData must be a
                // DataflowItemDataAiAgent or the cast throws.
                if (!WizardFilePathValidator.IsValid(((DataflowItemDataAiAgent)ItemData).AgentFilePath.UncPath, [FileType.AgentFile]))
                {
                    InfoBoxWPF.ShowValidation(Messages.PleaseSpecifyAValidAiFlowFilePath.Text);
                    return false;
                }

                ((DataflowItemDataAiAgent)ItemData).BuildLayout(null);
                return true;
            }
        }
    }
}
