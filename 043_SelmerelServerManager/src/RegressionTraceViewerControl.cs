/*
 * Shows a fixed list of trace entries for one process. It sets a new monitor for the process id,
 * clears the grid and adds the entries through the live-feed path, first adding a no-trace message
 * to the list when it is empty.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.ServerManager;

public class RegressionTraceViewerControl : TransferTraceControlWPF
{
    public void SetTraceEntries(TraceItemList traces, long processId)
    {
        _ProgressMonitor = new TransferMonitor(processId);
        ClearTrace();

        if (traces.Count == 0)
        {
            traces.Add(new TraceItem { Message = Localizable.Messages.NoTraceInformationFoundForThisItem.Text, Severity = TraceSeverity.Message });
        }

        AddTraceItemsFromLiveFeed(traces);
    }
}
