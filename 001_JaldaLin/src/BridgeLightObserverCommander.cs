/*
 * Sends bridge light-observer commands as no-target box commands. Control sends parameter 520 with
 * the given value without waiting, and DeleteUuids sends 524 with "00" and awaits the reply,
 * creating its own token source when none is given.
 */
using System.Diagnostics;

namespace JaldaLin;

public static class BridgeLightObserverCommander
{
    public static void Control(int control)
    {
        var command = new BoxCommand { IsNoTargetCommand = true };
        command.AddParam(520, control);
        CoreService.Current.SendCommand(command);
    }

    public static async Task DeleteUuids(CancellationTokenSource cts)
    {
        try
        {
            var command = new BoxCommand { IsNoTargetCommand = true };
            command.AddParam(524, "00");

            if (cts == null)
            {
                cts = new();
            }

            var response = await CoreService.Current.Async_SendCommand(-1, command, cts);
            if (response == null)
            {
                Debugger.Break();
            }
        }
        catch (Exception)
        {
            Debugger.Break();
            throw;
        }
    }
}
