/*
 * Lookup options wizard page; its only member returns EditorControLookupBase as the editor control
 * type for WizardPageFlowBase.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "Lookup Options", 
		Tooltip = "Lookup Options")]
	public class WizardPageLookupOptions : WizardPageFlowBase
	{
		protected override Type EditorControlType
		{
			get { return typeof (EditorControLookupBase); }
		}
	}
}
