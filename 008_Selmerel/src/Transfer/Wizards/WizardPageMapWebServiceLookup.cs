/*
 * Wizard page for web service lookup maps whose only own member returns WebServiceLookupControl as
 * the editor type. The rest of its behaviour is inherited from WizardPageFlowBase.
 */
using System;
using System.Linq;
using Selmerel.Transfer.Wizards;
using Selmerel.DataTransfer;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Represents a wizard page for mapping a web service lookup.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Web Service Lookup Map Properties", Tooltip = "Web Service Lookup Map Properties")]
    public class WizardPageMapWebServiceLookup : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(WebServiceLookupControl);
            }
        }
    }
}
