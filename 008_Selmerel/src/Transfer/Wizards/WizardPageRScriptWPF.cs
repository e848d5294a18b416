/*
 * Script editor wizard page that hosts a REditorControlWPF as its editor; all navigation and
 * command behavior comes from the flow page base.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "TreeLayoutPage",
        Title = "Script Editor",
        Tooltip = "Script Editor")]
    public class WizardPageRScriptWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(REditorControlWPF);
    }
}
