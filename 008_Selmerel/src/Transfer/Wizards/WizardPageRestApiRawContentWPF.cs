/*
 * Raw content options page; it only supplies OpenApiRawContentEditorWPF as its editor control and
 * inherits all other behaviour from WizardPageFlowBaseWPF.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "", 
	                Title = "Raw Content Options", 
	                Tooltip = "Raw Content Options")]
	public class WizardPageRestApiRawContentWPF : WizardPageFlowBaseWPF
	{
		protected override System.Type EditorControlType => typeof(OpenApiRawContentEditorWPF);

	}
}
