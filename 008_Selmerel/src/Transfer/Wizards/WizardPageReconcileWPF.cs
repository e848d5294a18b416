/*
 * Declares the wizard page for reconcile transformation properties; it supplies
 * ReconcileEditorControlWPF as the editor type and inherits everything else.
 */
using System;


using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Reconcile Transformation Properties", Tooltip = "Reconcile Transformation Properties")]
    public class WizardPageReconcileWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(ReconcileEditorControlWPF);
    }
}
