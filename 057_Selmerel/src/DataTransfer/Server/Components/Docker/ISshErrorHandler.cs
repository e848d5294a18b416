/*
 * Declares one handler that takes an SshCommand from Renci.SshNet and returns a bool.
 */
using Renci.SshNet;

namespace Selmerel.DataTransfer.Server.Components.Docker;

public interface ISshErrorHandler
{
    public bool HandleError(SshCommand command);
}
