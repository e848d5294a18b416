/*
 * Wizard flow page that hosts the state properties editor; it only supplies the editor control
 * type, and the base page does everything else.
 */
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.AI;
using Selmerel.Core;
using Selmerel.UserInterface;

namespace Selmerel.DataTransfer;

[PageProperties(ImageName = "Ai State", Title = "State Properties", Tooltip = "State Properties")]
public class WizardPageAiState : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(EditorControlStateProperties);
}
