/*
 * Declares the wizard page for normalize (one to many) transformation properties, with
 * OneToManyEditorControlWPF as its editor and the flow base page's navigation checks.
 */
using System;


using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Normalize (One to Many) Transformation Properties", Tooltip = "Normalize (One to Many) Transformation Properties")]
    public class WizardPageOneToManyWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(OneToManyEditorControlWPF);
    }
}
