/*
 * Declares the Error Message page, which uses EndpointBlanketErrorConfigControlWPF as its editor
 * control.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System;
using Selmerel.Controls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "", Title = "Error Message", Tooltip = "Error Message")]
	public class WizardPageRestErrorHandlerConfigWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(EndpointBlanketErrorConfigControlWPF);
	}
}
