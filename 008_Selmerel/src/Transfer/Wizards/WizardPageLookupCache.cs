/*
 * Wizard page for lookup caching options whose one override hands EditorControlCachedLookup to its
 * WizardPageFlowBase base as the editor control type.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "Lookup Caching Options",
		Tooltip = "Lookup Caching Options")]
	public class WizardPageLookupCache : WizardPageFlowBase
	{
		protected override Type EditorControlType
		{
			get { return typeof (EditorControlCachedLookup); }
		}
	}
}
