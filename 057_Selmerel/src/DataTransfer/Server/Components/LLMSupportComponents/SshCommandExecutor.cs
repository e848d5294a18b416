/*
 * Runs one shell command on the VM as root. It wraps the text in sudo -S sh -c, starts it and
 * writes the VM password plus a newline to the command's input for sudo to read. It then waits for
 * the command to finish and passes the finished command to each error handler in turn.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Renci.SshNet;
using Selmerel.DataTransfer.Server.Components.Docker;

namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

public class SshCommandExecutor
{
    private readonly ISshErrorHandler[] _errorHandlers;
    private readonly VMConnectInfo _vmInfo;
    public SshClient Client { get; set; }

    public SshCommandExecutor(SshClient client, ISshErrorHandler[] errorHandlers, VMConnectInfo vmInfo)
    {
        Client = client;
        _errorHandlers = errorHandlers;
        _vmInfo = vmInfo;
    }

    public SshCommand RunCommand(string command)
    {
        // Blank commands are rejected before any SSH traffic.
        if (string.IsNullOrWhiteSpace(command)) throw new ArgumentOutOfRangeException(string.Format(Messages.UnsupportedDockerCommandType.Text, command));
        
        var dockerCommand = Client.CreateCommand(command.CreateSshCommand(_vmInfo));
        // Execution starts before the password is written, so sudo's prompt is already waiting on
        // the input stream when the password arrives.
        var execution = dockerCommand.BeginExecute();
        using (var input = dockerCommand.CreateInputStream())
        {
            var password = Client.ConnectionInfo.Encoding.GetBytes(_vmInfo.Password.Value + "\n");
            input.Write(password, 0, password.Length);
        }
        dockerCommand.EndExecute(execution);

        // Handlers run in array order. A handler that throws stops the rest, and the command is
        // not disposed.
        HandleErrors(dockerCommand);
        dockerCommand.Dispose();
        return dockerCommand;
    }

    private void HandleErrors(SshCommand sshCommand)
    {
        foreach (var handler in _errorHandlers)
        {
            handler.HandleError(sshCommand);
        }
    }
}
