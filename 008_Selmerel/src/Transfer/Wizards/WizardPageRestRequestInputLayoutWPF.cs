/*
 * Binds the request input layout editor to the current item whenever it changes: it passes the
 * designer context and action, then lets the editor choose a layout and fill its fields.
 */
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using System;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "", Title = "Input Layout", Tooltip = "Request Layout")]
	public class WizardPageRestRequestInputLayoutWPF : WizardPageRestPublishingLayoutBaseWPF
	{
		protected override Type EditorControlType => typeof(RestRequestInputLayoutEditorWPF);

		private RestRequestInputLayoutEditorWPF RestRequestInputLayoutEditorWpf => editorControl as RestRequestInputLayoutEditorWPF;

		protected override void OnActionChanged()
		{
			// Set before the item-data check, so the editor gets the context and action even when
			// layout setup is skipped.
			editorControl.DesignerContext = DesignerContext;
			editorControl.Action = ItemData;

			var itemData = ItemData as IHasLayout;
			var data = ItemData as DataflowItemDataRestRequest;
			// Setup continues when the item has a layout or is a REST request; SetLayout's result
			// replaces itemData before SetLayoutFields reads it.
			if (itemData == null && data == null)
				return;

			// With an editor of another type, ?. skips both calls and itemData becomes null.
			itemData = RestRequestInputLayoutEditorWpf?.SetLayout(itemData, data);
			RestRequestInputLayoutEditorWpf?.SetLayoutFields(itemData);
		}
	}
}
