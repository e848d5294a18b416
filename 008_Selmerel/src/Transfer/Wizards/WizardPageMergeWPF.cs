/*
 * Declares a wizard page for merge transformation properties whose editor is
 * MergeEditorControlWPF; all other behaviour is inherited.
 */
using System;

using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Merge Transformation Properties", Tooltip = "Merge Transformation Properties")]
    public class WizardPageMergeWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(MergeEditorControlWPF);
    }
}
