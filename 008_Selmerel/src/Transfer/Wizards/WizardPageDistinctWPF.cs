/*
 * Declares the wizard page for distinct transformation properties; it supplies
 * DistinctTransformationEditorControlWPF as the editor type and changes nothing else from the flow
 * base page.
 */
using System;


using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage",
                    Title = "Distinct Transformation Properties",
                    Tooltip = "Distinct Transformation Properties")]
    public class WizardPageDistinctWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(DistinctTransformationEditorControlWPF);
    }
}
