/*
 * Declares the SQL Lookup Conditions page, which uses LookupConditionsControlWPF as its editor
 * control.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
		[PageProperties(ImageName = "MapPage", Title = "SQL Lookup Conditions", Tooltip = "SQL Lookup Conditions")]
        public class WizardPageLookupConditionsWPF : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(LookupConditionsControlWPF);
	}
}
