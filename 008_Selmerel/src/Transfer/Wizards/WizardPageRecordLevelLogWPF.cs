/*
 * Declares the Record Level Log Properties page, which uses RecordLevelLogEditorControlWPF as its
 * editor.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
		[PageProperties(ImageName = "Properties16", Title = "Record Level Log Properties", Tooltip = "Record Level Log Properties")]
        public class WizardPageRecordLevelLogWPF : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(RecordLevelLogEditorControlWPF);
	}
}
