/*
 * Record holding source and destination ObjectPaths, both settable only during object
 * initialization.
 */
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF.DataPrepReadSharedActionControls;

public record DataPrepMetaMoveArgsDto
{
    public ObjectPath Destination { get; init; }

    public ObjectPath Source { get; init; }
}
