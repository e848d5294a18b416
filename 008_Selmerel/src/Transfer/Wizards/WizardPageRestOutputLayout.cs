using System;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// A Rest Api Output Layout wizard page
    /// </summary>
    [PageProperties(Title = "REST Web Service Output", Tooltip = "REST Web Service Output Layout", ImageName = "MapPage")]
    public class WizardPageRestOutputLayout : WizardPageFlowBase
    {
        /// <summary>
        /// The type of the control that will be shown on this page based on selected action
        /// </summary>
        protected override Type EditorControlType
        {
            // WizardPageFlowBase shows this editor type. All other behavior comes from the base
            // class.
            get { return typeof(RestOutputLayoutEditor); }
        }
	}
}
