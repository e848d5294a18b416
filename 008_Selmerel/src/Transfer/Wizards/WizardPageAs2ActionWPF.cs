/*
 * Declares the wizard page for AS2 action properties, which adds one step to the inherited checks:
 * the AS2 item data validates itself, and any message it returns is shown.
 */
using System;

using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls;
using static Selmerel.Localization.Localizable;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage",
                    Title = "AS2 Action Properties",
                    Tooltip = "AS2 Action Properties")]
    public class WizardPageAs2ActionWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(As2ActionControlWPF);

        /// <summary>
        /// The &amp;&amp; short-circuits, so IsInfoValid and its message box run only after the
        /// base checks pass.
        /// </summary>
        public override bool CanMoveNext => base.CanMoveNext && IsInfoValid();

        private bool IsInfoValid()
        {
            // Item data of any other type blocks the move without showing a message.
            if (ItemData is not WorkflowItemDataAs2 as2ItemData)
            {
                return false;
            }

            var (isValid, message) = as2ItemData.Validate();

            if (!isValid && !string.IsNullOrWhiteSpace(message))
            {
                InfoBoxWPF.ShowMessage(message);
            }

            return isValid;
        }
    }
}
