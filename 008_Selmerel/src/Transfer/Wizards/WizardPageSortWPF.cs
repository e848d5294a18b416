/*
 * Declares the wizard page for sort transformation properties, with SortEditorControlWpf as its
 * editor and the inherited navigation checks.
 */
using System;

using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Sort Transformation Properties", Tooltip = "Sort Transformation Properties")]
    public class WizardPageSortWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(SortEditorControlWpf);
    }
}
