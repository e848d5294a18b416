/*
 * Wizard page hosting the API client editor. CanMoveNext requires an input content type before
 * deferring to the base checks, and an action change passes the designer context to the editor
 * after the base handling.
 */
using System;
using System.ComponentModel;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.DataTransfer.REST;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "",
					Title = "API Client",
					Tooltip = "API Client")]
	public class WizardPageEditRestOpenApiWPF:WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(OpenApiClientEditorWPF);
		private DataflowItemDataRestOpenApi _itemData => ItemData as DataflowItemDataRestOpenApi;

		public override bool CanMoveNext
		{
			get
			{
				// If ItemData is not an OpenAPI item, _itemData is null, and the resulting
				// exception lands in the catch, which shows it and blocks the page.
				try
				{
					if (string.IsNullOrEmpty(_itemData.InputContentType))
					{
						InfoBoxWPF.ShowValidation(Messages.ContentTypeMustBeSpecified.Text);
						return false;
					}
				}
				catch (Exception e)
				{
					InfoBoxWPF.ShowError(this, e);
					return false;
				}
				return base.CanMoveNext;
			}
		}

		protected override void OnActionChanged()
		{
			base.OnActionChanged();
			(editorControl as OpenApiClientEditorWPF).SetDesignerContext(DesignerContext, true);
		}
	}
}
