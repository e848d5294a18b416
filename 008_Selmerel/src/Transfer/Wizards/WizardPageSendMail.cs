/*
 * Wizard page for a send-mail step whose CanMoveNext first stores the current mail action as a
 * most-recently-used entry and then defers to the base page's rule.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Send Mail Properties", Tooltip = "Send Mail Properties")]
    public class WizardPageSendMail : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(SendMailControl);
            }
        }

        public override bool CanMoveNext
        {
            get
            {
                // Reading this property has a side effect: the control's Action is serialized to
                // XML and stored under the control's MruTagName. Because this runs before the base
                // check, the entry is recorded even when the base page refuses to move on.
                JaldaLinContext.UserContext.AddMruInstance((editorControl as SendMailControl).MruTagName, XmlConverter.ClassObjectToXml((editorControl as SendMailControl).Action), string.Empty);

                return base.CanMoveNext;
            }
        }
    }
}
