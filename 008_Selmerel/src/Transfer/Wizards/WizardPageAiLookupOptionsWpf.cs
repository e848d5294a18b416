/*
 * Declares a wizard page titled Lookup Options that uses EditorControlAiLookupOptionsWpf as its
 * editor control type.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using System;

namespace Selmerel.Transfer.Wizards
{
		[PageProperties(ImageName = "MapPage", Title = "Lookup Options", Tooltip = "Lookup Options")]
        public class WizardPageAiLookupOptionsWpf : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(EditorControlAiLookupOptionsWpf);
		}
}
