/*
 * Declares the Email Source Properties page, which uses NewEmailEditorWPF as its editor control.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "Email Source Properties", Tooltip = "Email Source Properties")]
	public class WizardPageNewEmailEventWPF : WizardPageFlowBaseWPF
	{

		protected override Type EditorControlType => typeof (NewEmailEditorWPF);
	}
}
