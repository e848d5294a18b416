/*
 * Declares the Field Profile Properties page, which uses PageFieldProfileWPF as its editor
 * control.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "Properties16", Title = "Field Profile Properties", Tooltip = "Field Profile Properties")]
	public class WizardPageFieldProfileWPF : WizardPageFlowBaseWPF
	{

		protected override Type EditorControlType => typeof(PageFieldProfileWPF);
	}
}
