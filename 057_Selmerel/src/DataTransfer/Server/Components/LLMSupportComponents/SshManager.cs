/*
 * Gives one process-wide SSH session for a VM. A single SshManager owns the client, a connection
 * wrapper and a command executor, and commands run through the executor's sudo wrapper and error
 * handlers. Each command's meaningful output, stdout or stderr, is raised through
 * OnCommandExecuted.
 */
using Selmerel.Core;
using Renci.SshNet;
using Selmerel.DataTransfer.Server.Components.Docker;

namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

public enum CommandLog
{
    Enable,
    Disable
}

/// <summary>
/// Manages SSH connections and command executions for a specified virtual machine (VM).
/// </summary>
public class SshManager
{
    /// <summary>
    /// Holds the process-wide instance, which is created lazily under _lock.
    /// </summary>
    private static SshManager _instance = null!;
    private static readonly object _lock = new object();
    private readonly SshClient _client;
    private readonly VMConnectInfo _vmInfo;
    private readonly SshConnectionManager _connectionManager;
    private readonly SshCommandExecutor _commandExecutor;

    public event CommandExecutedHandler OnCommandExecuted = (string status) => { };
    public delegate void CommandExecutedHandler(string status);

    private SshManager(VMConnectInfo vmInfo)
    {
        _vmInfo = vmInfo;
        _client = new SshClient(vmInfo.IpAddress, vmInfo.UserName.Value, vmInfo.Password.Value);
        _connectionManager = new SshConnectionManager(_client);
        _commandExecutor = new SshCommandExecutor(_client, GetSshErrors(), vmInfo);
    }

    /// <summary>
    /// The first caller's vmInfo decides the target. Later calls get that instance whatever vmInfo
    /// they pass.
    /// </summary>
    public static SshManager GetInstance(VMConnectInfo vmInfo)
    {
        lock (_lock)
        {
            return _instance ??= new SshManager(vmInfo);
        }
    }

    /// <summary>
    /// Replaces the static instance with a new, connected one. References taken earlier, such as
    /// the field in DockerManager, still point to the old, disconnected manager.
    /// </summary>
    public void UpdateVMConnectInfo(VMConnectInfo newVmInfo)
    {
        lock (_lock)
        {
            _instance.Disconnect();
            _instance = new SshManager(newVmInfo);
            _instance.Connect();
        }
    }

    public void Connect()
    {
        _connectionManager.Connect();
        _commandExecutor.Client = _client;
    }

    public void Disconnect()
    {
        _connectionManager.Disconnect();
        _commandExecutor.Client = _client;
    }

    public SshCommand RunCommand(string command)
    {
        var commandResult = _commandExecutor.RunCommand(command);
        // GetCommandResult gives stdout when stderr holds only the sudo password prompt, and
        // otherwise gives stderr.
        OnCommandExecuted?.Invoke(commandResult.GetCommandResult());
        return commandResult;
    }
    
    private ISshErrorHandler[] GetSshErrors()
    {
        // The port check runs before the name-conflict check, so a port error is reported first.
        return new ISshErrorHandler[]
        {
            new PortBindingErrorHandler(_vmInfo),
            new ContainerNameConflictErrorHandler()
        };
    }

    /// <summary>
    /// Connects first. The export runs directly on the client, so it has no sudo wrapper, no error
    /// handlers and no event.
    /// </summary>
    public void SetCommandLogging(CommandLog commandLog)
    {
        Connect();

        var setting = commandLog == CommandLog.Enable ? "export HISTCONTROL=''" : "export HISTCONTROL=ignorespace";
        _client.RunCommand(setting);
    }
}
