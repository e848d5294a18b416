/*
 * Declares the wizard page for denormalize (many to one) transformation properties, with
 * ManyToOneEditorControlWPF as its editor and all navigation taken from WizardPageFlowBaseWPF.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Denormalize (Many to One) Transformation Properties", Tooltip = "Denormalize (Many to One) Transformation Properties")]
    public class WizardPageManyToOneWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(ManyToOneEditorControlWPF);
    }
}
