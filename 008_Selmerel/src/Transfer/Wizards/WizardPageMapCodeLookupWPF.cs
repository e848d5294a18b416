/*
 * Declares the List Lookup Map Properties page, which edits list lookup mappings through a
 * ListLookupControlWPF.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Map_Editors;

namespace Selmerel.Transfer.Wizards
{
		[PageProperties(ImageName = "Properties16", Title = "List Lookup Map Properties", Tooltip = "List Lookup Map Properties")]
        public class WizardPageMapCodeLookupWPF : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(ListLookupControlWPF);
		}
}
