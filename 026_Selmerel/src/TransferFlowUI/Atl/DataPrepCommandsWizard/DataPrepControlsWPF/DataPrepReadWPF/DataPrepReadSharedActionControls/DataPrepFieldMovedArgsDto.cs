/*
 * Record holding a container ObjectPath with a current and an earlier integer index, settable only
 * during initialization.
 */
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF.DataPrepReadSharedActionControls;

public record DataPrepFieldMovedArgsDto
{
    public ObjectPath Container { get; init; }

    public int Index { get; init; }

    public int IndexBefore { get; init; }
}
