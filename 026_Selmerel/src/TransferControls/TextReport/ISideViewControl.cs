/*
 * Contract for a side panel bound to a report document and a document window, shown through
 * SetAndShow.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport
{
    public interface ISideViewControl
    {
        UdDocument Report { get; set; }

        void SetAndShow();

        DocumentWindowReportMiningWPF CurrentDocumentWindow { get; set; }
    }
}
