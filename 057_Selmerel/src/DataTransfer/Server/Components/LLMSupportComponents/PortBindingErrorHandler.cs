/*
 * Turns Docker's port-conflict errors in stderr into DuplicatePortException, naming the port from
 * the VM settings rather than a port parsed from the error text.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Renci.SshNet;
using Selmerel.DataTransfer.Server.Components.Docker;

namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

public class PortBindingErrorHandler : ISshErrorHandler
{
    private readonly VMConnectInfo _vmInfo;

    public PortBindingErrorHandler(VMConnectInfo vmInfo)
    {
        _vmInfo = vmInfo;
    }

    public bool HandleError(SshCommand command)
    {
        if (IsPortTaken(command))
        {
            throw new DuplicatePortException(
                string.Format(Messages.PortIsAlreadyInUsePleaseUseAnotherPort.Text, _vmInfo.Port));
        }

        return false;
    }

    /// <summary>
    /// Uses case-sensitive substring checks on stderr, so other wording is not detected.
    /// </summary>
    private bool IsPortTaken(SshCommand command)
    {
        return command.Error.Contains("address already in use") || command.Error.Contains("port is already allocated");
    }
}
