/*
 * Declares a wizard page that names DataProfileEditorControl as its editor control type for
 * WizardPageFlowBase, with title, tooltip and image from PageProperties.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "Properties16", Title = "Data Profile Properties",
        Tooltip = "Data profile Properties")]
    public class WizardPageDataProfile : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get { return typeof (DataProfileEditorControl); }
        }
    }
}
