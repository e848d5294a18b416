/*
 * Base for preview commands; subclasses choose the DataPreviewType. PerformView branches on the
 * kind of open document. A dataflow document goes to the control from GetControl by action name. A
 * workflow document is copied by XML serialization, a preview document is built around the
 * selected action, and that is sent instead. Both paths then bring the Preview dock window
 * forward. A TransferException from either path shows as an error box. Enabled reads the Preview
 * window's current tab control.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract partial class FlowCommandPreviewBase : FlowCommandViewBase
    {
        protected abstract DataPreviewType PreviewType { get; } 

        protected FlowCommandPreviewBase()
        {
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.PreviewData16);
        }

        #region Properties
        public override bool Enabled
        {
            get
            {
                // With no Preview window control, the getter returns true without asking
                // base.Enabled. Otherwise the command is disabled while a preview is running.
                var previewControl = GetPreviewControl()?.CurrentControl;

                if (previewControl == null)
                    return true;

                return base.Enabled && previewControl != null && !previewControl.IsPreviewRunning;
            }
        }

        #endregion

        protected override void PerformView()
        {
            try
            {
                // Documents of any other type fall through and nothing happens.
                if (Document is DataflowDocument)
                    DataflowPreview();

                else if (Document is WorkflowDocumentBase)
                    WorkflowPrview();
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
        private void DataflowPreview()
        {
            var selectedAction = SelectedAction;

            if (selectedAction == null) return;

            var dataPreviewControl = GetControl();

            if (dataPreviewControl != null)
            {
                dataPreviewControl.PerformPreview((DataflowDocument)Document, selectedAction.Name, PreviewType);

                IdeManager.Instance.ActivateDockableWindow(DockWindows.Preview);
            }
        }
        private void WorkflowPrview()
        {
            var selectedAction = SelectedAction;

            // Workflow preview is offered only for an action that is a source or a single
            // processor; any other selection returns quietly.
            if (selectedAction == null || (!selectedAction.IsSource && !selectedAction.IsSingleProcessor)) return;

            // BuildPreviewDocument runs on the serialized copy, so anything it changes lands in
            // the copy and not in the open Document.
            var flowDocument = ((WorkflowDocumentBase)Document).CloneWithXmlSerialization().BuildPreviewDocument(selectedAction.Name, PreviewType);

            var dataPreviewControl = GetControl();

            if (dataPreviewControl != null)
            {
                dataPreviewControl.PerformPreview(flowDocument, selectedAction.Name, PreviewType);

                IdeManager.Instance.ActivateDockableWindow(DockWindows.Preview);
            }
        }

        /// <summary>
        /// A direct cast: it throws InvalidCastException if the Preview window holds another
        /// control type, and it passes null through.
        /// </summary>
        protected DataPreviewTabControlWPF GetPreviewControl()
        {
            return (DataPreviewTabControlWPF)IdeManager.Instance.GetDockableWindowInnerControl(DockWindows.Preview);
        }
    }
}
