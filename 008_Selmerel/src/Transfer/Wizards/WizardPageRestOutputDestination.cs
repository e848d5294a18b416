using System;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// A wizard page for choosing output destination
    /// </summary>
    [PageProperties(Title = "REST Output Layout", Tooltip = "REST Output Layout", ImageName = "MapPage")]
    public class WizardPageRestOutputDestination : WizardPageFlowBase
	{
		/// <summary>
		/// The type of the control that will be shown on this page based on selected action
		/// </summary>
		protected override Type EditorControlType
		{
			// This page uses the same editor type as the input layout page and adds nothing beyond
			// choosing it.
			get { return typeof(RestInputLayoutEditor); }
		}

		public WizardPageRestOutputDestination()
		{
		}
	}
}
