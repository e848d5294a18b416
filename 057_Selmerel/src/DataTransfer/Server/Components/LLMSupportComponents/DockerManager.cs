/*
 * Drives Docker work for one VM. It holds the target ContainerInfo, hands each request to
 * ContainerCommandExecutor and turns raw SSH output into lists through DockerResponseParser.
 * Status messages from the SSH manager and the executor are merged into OnDockerStatusChanged,
 * each tagged with the container ID. After RunOrStartContainer finishes, it raises a final status
 * and unsubscribes, so later calls on this manager are silent.
 */
using System.Resources;
using Selmerel.Core;
using Selmerel.DataTransfer.Server.Components.Docker;
using Renci.SshNet;

namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

/// <summary>
/// Manages Docker operations and states for a remote VM using SSH commands.
/// </summary>
public class DockerManager
{
    /// <summary>
    /// Assigned in Initialize, which the constructor calls before anything else can use it.
    /// </summary>
    private SshManager _sshManager = null!;
    private ResourceManager _resourceManager = new ("Selmerel.DataTransfer.Server.Components.LLMSupportComponents.DockerSetupCommands", 
        typeof(DockerSetupCommands).Assembly);
    public event DockerStatusChangedHandler OnDockerStatusChanged = (string status) => { };
    public delegate void DockerStatusChangedHandler(string status);
    private ContainerInfo _containerInfo = null!;

    public ContainerInfo ContainerInfo
    {
        get => _containerInfo;
        set => _containerInfo = value;
    }

    private ContainerCommandExecutor _commandExecutor = null!;

    /// <summary>
    /// Initialize must run first, because SubscribeDelegates attaches to the SSH manager and
    /// executor it creates.
    /// </summary>
    public DockerManager(VMConnectInfo vmInfo, string? containerID = null)
    {
        Initialize(vmInfo, containerID);
        SubscribeDelegates();
    }

    private void Initialize(VMConnectInfo vmInfo, string? containerID = null)
    {
        // GetInstance returns the existing singleton if there is one, so a different vmInfo passed
        // here does not change the SSH target.
        _sshManager = SshManager.GetInstance(vmInfo);
        // Creating the executor connects the SSH client at once.
        _commandExecutor = new ContainerCommandExecutor(_sshManager);
        SetContainerInfo(vmInfo, containerID);
    }

    private void SetContainerInfo(VMConnectInfo vmInfo, string? containerID)
    {
        // A blank or missing ID is replaced by one generated from the user context.
        var id = string.IsNullOrWhiteSpace(containerID) ? ContainerManager.GenerateContainerID() : containerID;
        _containerInfo = new ContainerInfo()
        {
            ContainerID = id,
            VMConnectInfo = vmInfo
        };
    }

    private void SubscribeDelegates()
    {
        // Both event sources lead to RaiseStatusChanged, which appends the container ID.
        _sshManager.OnCommandExecuted += SshManager_OnCommandExecuted;
        _commandExecutor.OnCommandExecuted += _commandExecutor_OnCommandExecuted;
    }

    private void _commandExecutor_OnCommandExecuted(string status)
    {
        RaiseStatusChanged(status);
    }

    private void SshManager_OnCommandExecuted(string status)
    {
        RaiseStatusChanged(status);
    }

    /// <summary>
    /// InstallingDocker is raised even when the BashScript resource is missing, and then nothing
    /// runs. A trailing '\r' on each line is removed later by CreateSshCommand.
    /// </summary>
    public void PrepareEnvironment()
    {
        RaiseStatusChanged(LLMStatus.InstallingDocker.ToString());
        var script = _resourceManager.GetString("BashScript");
        if (script == null) return;
        var commands = script.Split('\n');
        _commandExecutor.ExecuteCommands(commands);
    }

    /// <summary>
    /// Unsubscribing afterwards matters because the SshManager is shared. Otherwise its event would
    /// keep a reference to this manager and keep forwarding its status messages.
    /// </summary>
    public ContainerInfo RunOrStartContainer()
    {
        var containerInfo = _commandExecutor.RunOrStartContainer(_containerInfo);
        HandleStatus();
        return containerInfo;
    }
    
    public List<ContainerInfo> GetAllContainers()
    {
        var result = _commandExecutor.GetAllContainers();
        return DockerResponseParser.ParseContainerInfo(result.Result);
    }

    /// <summary>
    /// Returns one container ID per non-empty output line.
    /// </summary>
    public List<string> GetStoppedContainers()
    {
        var sshCommand = _commandExecutor.GetStoppedContainers();
        return DockerResponseParser.ParseContainerIds(sshCommand.Result);
    }

    /// <summary>
    /// Returns one dictionary per host port binding, with the keys "ContainerID" and "Port".
    /// </summary>
    public List<Dictionary<string, object>> InspectContainer(string containerId)
    {
        var sshCommand = _commandExecutor.InspectContainer(containerId);
        return DockerResponseParser.ParsePortBindings(sshCommand.Result);
    }

    public SshCommand RemoveContainer(string containerId)
    {
        return _commandExecutor.RemoveContainer(containerId);
    }

    public SshCommand CopyFilesToContainer(string containerId, string globalOutputPath, string containerOutputPath)
    {
        return _commandExecutor.CopyFilesToContainer(containerId, globalOutputPath, containerOutputPath);
    }

    public SshCommand CopyFilesToSystem(string containerId, string globalOutputPath, string containerOutputPath)
    {
        return _commandExecutor.CopyFilesToSystem(containerId, globalOutputPath, containerOutputPath);
    }
    
    /// <summary>
    /// Defaults to this manager's container. The stop always runs first. If IsRemovable is set, a
    /// remove follows and its SshCommand is returned instead of the stop's.
    /// </summary>
    public SshCommand StopContainer(ContainerInfo? containerInfo = null)
    {
        containerInfo ??= _containerInfo;
        var sshCommand = _commandExecutor.StopContainer(containerInfo);
        return containerInfo.IsRemovable ? RemoveContainer(containerInfo.ContainerID) : sshCommand;
    }

    private void HandleStatus()
    {
        RaiseContainerStatus();
        UnsubscribeDelegates();
    }

    private void RaiseContainerStatus()
    {
        RaiseStatusChanged(LLMStatus.FineTuning.ToString());
    }

    private void UnsubscribeDelegates()
    {
        _sshManager.OnCommandExecuted -= SshManager_OnCommandExecuted;
        _commandExecutor.OnCommandExecuted -= _commandExecutor_OnCommandExecuted;
    }

    private void RaiseStatusChanged(string? status)
    {
        // Blank text is dropped. For example, a command with no stdout and no stderr produces no
        // event.
        if (string.IsNullOrWhiteSpace(status)) return;
        // For example, "InstallingDocker" becomes "InstallingDocker. Container ID: alice-<guid>".
        OnDockerStatusChanged?.Invoke(status.CreateDockerStatus(_containerInfo));
    }
}
