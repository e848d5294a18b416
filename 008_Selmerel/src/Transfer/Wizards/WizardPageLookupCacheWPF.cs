/*
 * Declares the Lookup Caching Options page, which uses EditorControlCachedLookupWPF as its editor
 * control.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
		[PageProperties(ImageName = "MapPage", Title = "Lookup Caching Options", Tooltip = "Lookup Caching Options")]
        public class WizardPageLookupCacheWPF : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(EditorControlCachedLookupWPF);
	}
}
