/*
 * Record pairing an item's ObjectPath with a new name string, settable only during initialization.
 */
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF.DataPrepReadSharedActionControls;

public record DataPrepItemRenamedArgsDto
{
    public ObjectPath Item { get; init; }

    public string NewName { get; init; }
}
