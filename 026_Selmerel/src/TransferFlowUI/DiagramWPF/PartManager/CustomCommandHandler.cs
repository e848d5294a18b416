/*
 * A GoXam command handler that routes clipboard and undo/redo commands to the owning flow diagram
 * view. Where the view can be null, the Can* checks fall back to GoXam's base behavior and the
 * actions do nothing.
 */
using Selmerel.TransferControls;
using Northwoods.GoXam;

namespace Selmerel.TransferFlowUI.DiagramWPF.PartManager
{
    class CustomCommandHandler : CommandHandler
    {
        DiagramViewFlowBaseWpf DiagramView { get; }

        /// <summary>
        /// Shortcut to the view's document. It dereferences DiagramView, so it needs a non-null
        /// view.
        /// </summary>
        Transfer.FlowDocument FlowDocument => DiagramView.FlowDocument;

        public CustomCommandHandler(DiagramViewFlowBaseWpf diagram)
        {
            DiagramView = diagram;
        }
        /// <summary>
        /// The zoom overrides only delegate to the base implementation.
        /// </summary>
        public override void IncreaseZoom(object param)
        {
            base.IncreaseZoom(param);
        }

        public override void DecreaseZoom(object param)
        {
            base.DecreaseZoom(param);
        }

        public override bool CanCopy()
        {
            // When DiagramView is null the ?. yields null, and ?? returns the base CanCopy result.
            // The same pattern applies to CanCut and CanPaste.
            return DiagramView?.CanEditCopy() ?? base.CanCopy();
        }

        public override bool CanCut()
        {
            return DiagramView?.CanEditCut() ?? base.CanCut();
        }

        public override bool CanPaste()
        {
            return DiagramView?.CanEditPaste() ?? base.CanPaste();
        }

        public override void Copy()
        {
            DiagramView?.EditCopy();
        }

        public override void Cut()
        {
            DiagramView?.EditCut();
        }

        public override void Paste()
        {
            DiagramView?.EditPaste();
        }

        public override bool CanUndo()
        {
            // Calls the view directly, so this needs a non-null DiagramView. The same holds for
            // CanRedo.
            return DiagramView.CanUndo();
        }

        public override bool CanRedo()
        {
            return DiagramView.CanRedo();
        }

        public override void Undo()
        {
            // With a null view this does nothing, as Redo, Copy, Cut and Paste also do.
            DiagramView?.Undo();
        }

        public override void Redo()
        {
            DiagramView?.Redo();
        }
    }
}
