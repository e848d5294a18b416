/*
 * Declares the Message Queue Source Properties page, which edits its item through an
 * MqInputEditorWPF control.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Event_Editors;

namespace Selmerel.Transfer.Wizards
{
		[PageProperties(ImageName = "MapPage", Title = "Message Queue Source Properties", Tooltip = "Message Queue Source Properties")]
        public class WizardPageEventMqInputWPF : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(MqInputEditorWPF);
	}
}
