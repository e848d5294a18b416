/*
 * Wizard flow page that hosts the smart source basic properties editor and lets the wizard advance
 * only when both the page and the editor allow it.
 */
using Selmerel.BaseControls;

using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface;

namespace Selmerel.DataTransfer;

[PageProperties(ImageName = "MapPage", Title = "Properties", Tooltip = "Smart Source Properties")]
public class WizardPageSmartSourceBasicProperties : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(SmartSourceBasicPropertiesEditorControl);

    /// <summary>
    /// Because of the short-circuit, the editor's own check runs only when the base page already
    /// allows moving next.
    /// </summary>
    public override bool CanMoveNext => base.CanMoveNext && (editorControl as SmartSourceBasicPropertiesEditorControl).CanMoveNext();
}
