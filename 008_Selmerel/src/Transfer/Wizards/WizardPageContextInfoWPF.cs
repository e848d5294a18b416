/*
 * Wizard page that hosts the context information editor. Moving back and forward follows the base
 * flow page unchanged.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Context Information Properties", Tooltip = "Context Information Properties")]
    public class WizardPageContextInfoWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(ContextInfoEditorWPF);

    }
}
