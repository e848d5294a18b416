/*
 * Shows the selected action's raw data in the PreviewRawData dock window. First, REST OpenAPI item
 * data is refreshed from its shared connection. Then the document, item data, preview type and the
 * subclass's OpenAPI flag go to ShowRawData. The preview type and the default descriptor both
 * hinge on whether the item data is a REST response: Output if so, Input if not.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class FlowCommandPreviewRawDataBase : FlowCommandPreviewBase
    {
        /// <summary>
        /// Set by each subclass constructor and passed unchanged to ShowRawData.
        /// </summary>
        protected bool _IsRestOpenAPiRespone { get; set; }

        protected override void PerformView()
        {
            var selectedAction = SelectedAction;
            if (selectedAction == null) return;
            ProcessShowRawData(selectedAction);
        }

        private void ProcessShowRawData(FlowDocumentItemAction selectedAction)
        {
            // Neither the cast nor its result is checked; a missing window control fails at the
            // ShowRawData call.
            var rawDataControl = (RawDataPreviewControlWPF)IdeManager.Instance.GetDockableWindowInnerControl(DockWindows.PreviewRawData);

            // Runs before ShowRawData so the item data carries the shared connection's fields when
            // it is read.
            UpdateConnectionInfo();
            // Throws InvalidCastException unless Document is a DataflowDocument and the item data
            // supports raw preview.
            rawDataControl.ShowRawData((DataflowDocument)Document, (ISupportsPreviewRawData)selectedAction.ItemData, PreviewType, _IsRestOpenAPiRespone);

            IdeManager.Instance.ActivateDockableWindow(DockWindows.PreviewRawData);
        }
        private void UpdateConnectionInfo()
        {
            var context = Document.GetDesignerContext();
            var dataflowItemDataRestOpen = SelectedAction.ItemData as DataflowItemDataRestOpenApi;
            // Item data of any other type makes this a no-op through the null-conditional call.
            dataflowItemDataRestOpen?.UpdateFieldsFromSharedConnection(context);
        }
        /// <summary>
        /// Evaluated only when called; the subclass constructor calls it once, so the descriptor
        /// keeps the choice made then.
        /// </summary>
        protected virtual LocalizableCommand GetLocCommands()
        {
            if (SelectedAction?.ItemData is DataflowItemDataRestResponse)
            {
                return Localizable.Commands.FlowCommandPreviewRawDataRestOutput;
            }
            return Localizable.Commands.FlowCommandPreviewRawDataRestInput;
        }
        /// <summary>
        /// Recomputed on each access, so it tracks the current selection, unlike the descriptor.
        /// </summary>
        protected override DataPreviewType PreviewType => GetPreviewType();

        private DataPreviewType GetPreviewType()
        {
            if (SelectedAction?.ItemData is DataflowItemDataRestResponse)
            {
                return DataPreviewType.Output;
            }
            return DataPreviewType.Input;
        }

        protected FlowCommandPreviewRawDataBase() { }
    }
}
