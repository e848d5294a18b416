/*
 * Schedule event properties page; its one override gives ScheduleEditorControl to
 * WizardPageFlowBase as the editor control type, and it adds no other behavior.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Schedule Event Properties",
        Tooltip = "Schedule Event Properties")]
    public class WizardPageSchedule : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get { return typeof (ScheduleEditorControl); }
        }
    }
}
