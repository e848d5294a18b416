/*
 * Wizard page for the file reader; it supplies FileReaderControlWpf as the editor control and
 * inherits all validation and navigation from WizardPageFlowBaseWPF unchanged.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Sources_and_Destination_Editors;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.IO;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "File Reader", Tooltip = "File Reader")]
	public class WizardPageFileReaderWpf : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(FileReaderControlWpf);
	}
}
