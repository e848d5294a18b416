/*
 * Declares the wizard page for union transformation properties, with UnionEditorControlWPF as its
 * editor and all navigation taken from WizardPageFlowBaseWPF.
 */
using System;


using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Union Transformation Properties", Tooltip = "Union Transformation Properties")]
    public class WizardPageUnionWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(UnionEditorControlWPF);
    }
}
