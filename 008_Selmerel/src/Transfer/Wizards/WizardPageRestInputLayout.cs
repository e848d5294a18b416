using Selmerel.Core;
using Selmerel.TransferControls;
using System;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// A Rest Api Input Layout wizard page
    /// </summary>
    [PageProperties(Title = "REST Web Service Input", Tooltip = "REST Web Service Input Layout", ImageName = "MapPage")]
    public class WizardPageRestInputLayout : WizardPageFlowBase
	{
		/// <summary>
		/// The type of the control that will be shown on this page based on selected action
		/// </summary>
		protected override Type EditorControlType
		{
			// WizardPageFlowBase shows an editor of this type. The page adds no behavior of its
			// own.
			get { return typeof(RestInputLayoutEditor); }
		}

		public WizardPageRestInputLayout()
		{
		}
	}
}
