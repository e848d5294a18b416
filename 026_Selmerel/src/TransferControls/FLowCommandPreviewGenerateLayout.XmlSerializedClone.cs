/*
 * Generates a preview layout for the selected flow action and shows it in the data preview window.
 * PerformView does nothing when no action is selected or no view control is returned. Otherwise it
 * clones the action by XML serialization, builds the layout from the clone's item data, activates
 * the "DataPreview" dockable window and then updates the document with that clone.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Triggers refreshing the Output fields of the selected <see cref="FlowDocumentItemAction"/>
	/// in the <see cref="DataPreviewControl"/>.
	/// </summary>
	public class FLowCommandPreviewGenerateLayout : FlowCommandPreviewBase
	{
		public FLowCommandPreviewGenerateLayout()
		{
			Name = "PreviewGenerateLayout";
			Descriptor = Localizable.Commands.FlowCommandPreviewGenerateLayout;
		}

		protected override DataPreviewType PreviewType => DataPreviewType.PreviewGenerateLayout;

		protected override void PerformView()
		{
			var action = SelectedAction;
			if (action == null)
				return;

			var viewControl = GetControl();
			if (viewControl != null)
			{
				// From here on, the layout and the document update both use this clone rather than
				// the selected action itself.
				var clonedAction = action.CloneWithXmlSerialization();

				var document = Document;
				viewControl.GenerateLayout(document, clonedAction.ItemData, PreviewType);

				IdeManager.ActivateDockableWindow("DataPreview", false);

				document.Update(clonedAction);
			}
		}
	}
}
