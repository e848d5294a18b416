/*
 * Contract for a data model side panel bound to a document and a window. It is shown through
 * SetAndShow and reports its current side view type.
 */
using Selmerel.Transfer;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
    public interface IDataModelSideViewControl
    {
        DataModelDocument Document { get; set; }
        DocumentWindowDataModelGeneralWpf CurrentDocumentWindow { get; set; }

        void SetAndShow();

        DataModelSideViewType CurrentDataModelSideViewType { get; }

    }
}
