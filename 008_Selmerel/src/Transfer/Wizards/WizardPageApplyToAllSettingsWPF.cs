using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Page that hosts the apply to all settings editor.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Data Cleanse Transformation Properties", Tooltip = "Data Cleanse Transformation Properties")]
    public class WizardPageApplyToAllSettingsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(ApplyToAllSettingsControlWPF);
    }
}
