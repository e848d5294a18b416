/*
 * Declares the wizard page for staging table properties, with StagingTableEditorControlWPF as its
 * editor and all navigation inherited.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Staging Table Properties", Tooltip = "Staging Table Properties")]
    public class WizardPageStagingTableWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(StagingTableEditorControlWPF);
    }
}
