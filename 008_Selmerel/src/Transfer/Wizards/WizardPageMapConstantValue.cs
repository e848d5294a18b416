/*
 * Wizard page for constant value map properties; apart from its PageProperties title and image, it
 * only returns ConstantValueMapEditorControl as the editor control type.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "Properties16", Title = "Constant Value Map Properties",
        Tooltip = "Constant Value Map Properties")]
    public class WizardPageMapConstantValue : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get { return typeof (ConstantValueMapEditorControl); }
        }
    }
}
