/*
 * Declares the Lookup Options page, which uses EditorControLookupBaseWPF as its editor control.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
		[PageProperties(ImageName = "MapPage", Title = "Lookup Options", Tooltip = "Lookup Options")]
        public class WizardPageLookupOptionsWPF : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(EditorControLookupBaseWPF);
	}
}
