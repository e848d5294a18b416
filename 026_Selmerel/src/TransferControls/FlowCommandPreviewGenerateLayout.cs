/*
 * Builds an output layout in the preview control from a clone of the selected action, then writes
 * the clone back through Document.Update. It replaces the base PerformView, so there is no
 * document-type branching and no TransferException handling here.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FlowCommandPreviewGenerateLayout : FlowCommandPreviewBase
    {
        public FlowCommandPreviewGenerateLayout()
        {
            Name = "PreviewGenerateLayout";
            Descriptor = Localizable.Commands.FlowCommandPreviewGenerateLayout;
        }

        protected override DataPreviewType PreviewType => DataPreviewType.Output;

        protected override void PerformView()
        {
            var selectedAction = SelectedAction;

            if (selectedAction == null) return;

            // The preview control is found or created under the document name and action name
            // pair.
            var control = GetControl().CreateControlIfNotExist(Document.Name, selectedAction.Name);

            if (control != null)
            {
                // GenerateLayout changes the clone's item data; Update afterwards puts those
                // changes into the document. The cast to IGeneratesLayout throws for item data
                // without layout generation.
                var selectedActionClone = selectedAction.Clone();

                var document = Document;
                control.GenerateLayout((DataflowDocument)document, (IGeneratesLayout)selectedActionClone.ItemData, PreviewType);

                document.Update(selectedActionClone);
            }

            // The Preview window is brought forward even when no control came back.
            IdeManager.Instance.ActivateDockableWindow(DockWindows.Preview);
        }
    }
}
