/*
 * Wizard flow page for smart source advanced properties; it only names the editor control type,
 * and the base page hosts that editor.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface;

namespace Selmerel.DataTransfer;

[PageProperties(ImageName = "MapPage", Title = "Advance Properties", Tooltip = "Smart Source Advance Properties")]
public class WizardPageSmartSourceAdvanceProperties : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(SmartSourceAdvancePropertiesEditorControl);
}
