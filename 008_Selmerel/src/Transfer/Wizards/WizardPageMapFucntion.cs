/*
 * Wizard page for function maps whose only own code picks FunctionEditorControl as the editor
 * type. All other page behaviour is inherited from WizardPageFlowBase.
 */
using System;
using Selmerel.Transfer.Wizards;
using Selmerel.DataTransfer;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Represents a wizard page for mapping functions.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Function Map Properties", Tooltip = "Function Map Properties")]
    public class WizardPageMapFucntion : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(FunctionEditorControl);
            }
        }
    }
}
