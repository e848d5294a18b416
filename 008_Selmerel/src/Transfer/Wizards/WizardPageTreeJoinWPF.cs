/*
 * Declares the wizard page for tree join transformation properties, with TreeJoinEditorControlWPF
 * as its editor and the inherited navigation rules.
 */
using System;

using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Tree Join Transformation Properties", Tooltip = "Tree Join Transformation Properties")]
    public class WizardPageTreeJoinWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(TreeJoinEditorControlWPF);
    }
}
