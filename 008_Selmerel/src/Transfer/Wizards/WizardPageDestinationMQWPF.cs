/*
 * Wizard page for a message queue destination; it only names MqDestinationEditorWPF as its editor
 * control and leaves all validation and navigation to WizardPageFlowBaseWPF, with the page
 * metadata supplied by the attribute.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Sources_and_Destination_Editors;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage",
					Title = "Message Queue Destination Properties",
					Tooltip = "Message Queue Destination Properties")]
	public class WizardPageDestinationMQWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType
			=> typeof(MqDestinationEditorWPF);
	}
}
