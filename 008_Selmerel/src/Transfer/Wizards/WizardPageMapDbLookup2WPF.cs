/*
 * Declares a Database Lookup Map Properties page that uses DimLookupControlWPF as its editor.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
		[PageProperties(ImageName = "MapPage", Title = "Database Lookup Map Properties", Tooltip = "Database Lookup Map Properties")]
        public class WizardPageMapDbLookup2WPF : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(DimLookupControlWPF);
		}
}
