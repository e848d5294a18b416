/*
 * Two REST layout builder pages that differ only in where their page commands come from: each one
 * asks its own layout editor control for the command links shown on the page.
 */
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using Selmerel.DataTransfer.Wizards;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "TreeLayoutPage", Title = "Client Layout Builder", Tooltip = "Client Layout Builder Properties")]
	public class WizardPageRestOpenApiLayoutBaseWPF : WizardPageRestLayoutBaseWPF
	{
		private RestOpenApiLayoutBaseEditorWPF RestOpenApiLayoutBase => editorControl as RestOpenApiLayoutBaseEditorWPF;

		public override List<ISelmerelBarCommandLink> GetPageCommands()
		{
			// A missing or differently typed editor yields an empty list, so callers still get a
			// list.
			return RestOpenApiLayoutBase?.GetPageCommands() ?? new List<ISelmerelBarCommandLink>();
		}
	}

	/// <summary>
	/// This page has no page properties attribute of its own, unlike the OpenAPI page above.
	/// </summary>
	public class WizardPageRestPublishingLayoutBaseWPF : WizardPageRestLayoutBaseWPF
	{
		private RestPublishingLayoutBaseEditorWPF RestPublishingLayoutBaseEditorWpf => editorControl as RestPublishingLayoutBaseEditorWPF;

		public override List<ISelmerelBarCommandLink> GetPageCommands()
		{
			return RestPublishingLayoutBaseEditorWpf.GetPageCommands();
		}
	}
}
