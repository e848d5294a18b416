/*
 * Declares the wizard page for relational join transformation properties; it supplies
 * JoinEditorControlWPF as the editor type and inherits all navigation checks and commands.
 */
using System;

using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Relational Join Transformation Properties", Tooltip = "Relational Join Transformation Properties")]
    public class WizardPageJoinWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(JoinEditorControlWPF);
    }
}
