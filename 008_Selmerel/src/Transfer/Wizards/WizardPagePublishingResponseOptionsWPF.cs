/*
 * Response configuration page that only supplies RestResponseOptionsControlWPF as its editor at
 * width 600, inheriting everything else.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using System;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "",
					Title = "Response Configuration",
					Tooltip = "Response Configuration",
					Width = 600)]
	public class WizardPagePublishingResponseOptionsWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(RestResponseOptionsControlWPF);
	}
}
