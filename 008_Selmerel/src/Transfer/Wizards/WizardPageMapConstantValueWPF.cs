/*
 * Declares the Constant Value Map Properties page, which uses ConstantValueMapEditorControlWPF as
 * its editor control.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
		[PageProperties(ImageName = "Properties16", Title = "Constant Value Map Properties", Tooltip = "Constant Value Map Properties")]
        public class WizardPageMapConstantValueWPF : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(ConstantValueMapEditorControlWPF);
	}
}
