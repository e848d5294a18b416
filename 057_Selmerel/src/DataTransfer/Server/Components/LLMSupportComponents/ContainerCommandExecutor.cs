/*
 * Connects the SSH manager to the Docker operation classes. Each public method packs its arguments
 * into a ContainerInfo, gets a fresh operation from the factory and runs it through
 * PrepareAndExecute on the shared SshManager. ExecuteCommands instead sends raw script lines
 * straight to SSH. Progress is reported through OnCommandExecuted when a pull or run line is seen
 * and when the code chooses to run or start a container.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Server.Components.Docker;
using Renci.SshNet;

namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

public class ContainerCommandExecutor
{
    private readonly SshManager _sshManager;
    private readonly DockerOperationFactory _operationFactory;

    /// <summary>
    /// The event starts with a no-op handler, so Invoke always has a target even when nothing is
    /// subscribed.
    /// </summary>
    public event CommandExecutedHandler OnCommandExecuted = (string status) => { };
    public delegate void CommandExecutedHandler(string status);

    public ContainerCommandExecutor(SshManager sshManager)
    {
        _sshManager = sshManager;
        // Connects eagerly so that ExecuteCommands can run straight away. Operations call Connect
        // again, and SshConnectionManager skips that call when the client is already connected.
        _sshManager.Connect();
        _operationFactory = new DockerOperationFactory();
    }

    /// <summary>
    /// Each line runs as a separate SSH command wrapped in its own sudo sh -c. Shell state such as
    /// cd or exported variables is therefore not carried from one line to the next. Blank lines,
    /// such as the empty entry after a trailing newline, are skipped.
    /// </summary>
    public void ExecuteCommands(string[] scriptLines)
    {
        foreach (var command in scriptLines)
        {
            if (string.IsNullOrWhiteSpace(command)) continue;

            // The status is raised before the line runs, so listeners hear about a long pull
            // before it starts.
            HandleDockerCommand(command);
            _sshManager.RunCommand(command);
        }
    }

    /// <summary>
    /// Runs FindContainer first. Any output means the container exists, so it is started; empty
    /// output means a new one is run. The same instance that was passed in is returned, with the
    /// flags the operation changed on it.
    /// </summary>
    public ContainerInfo RunOrStartContainer(ContainerInfo containerInfo)
    {
        var containerExists = DoesContainerExist(containerInfo);
        var commandType = containerExists ? DockerCommandType.StartContainer : DockerCommandType.RunContainer;

        OnCommandExecuted?.Invoke(commandType == DockerCommandType.RunContainer
            ? LLMStatus.RunningContainer.ToString()
            : LLMStatus.StartingContainer.ToString());
        ExecuteCommand(commandType, containerInfo);
        return containerInfo;
    }

    public SshCommand GetAllContainers()
    {
        var type = DockerCommandType.GetAllContainers;
        return ExecuteCommand(type);
    }

    public SshCommand GetStoppedContainers()
    {
        var type = DockerCommandType.GetStoppedContainers;
        return ExecuteCommand(type);
    }

    /// <summary>
    /// Only the ID is set. InspectContainerOperation dereferences containerInfo without a null
    /// check, so it must not be null.
    /// </summary>
    public SshCommand InspectContainer(string containerId)
    {
        var type = DockerCommandType.InspectContainer;
        var containerInfo = new ContainerInfo
        {
            ContainerID = containerId
        };
        return ExecuteCommand(type, containerInfo);
    }

    public SshCommand RemoveContainer(string containerId)
    {
        var type = DockerCommandType.RemoveContainer;
        var containerInfo = new ContainerInfo
        {
            ContainerID = containerId
        };
        return ExecuteCommand(type, containerInfo);
    }

    /// <summary>
    /// The paths travel to the operation inside ContainerInfo, because PrepareAndExecute accepts no
    /// other arguments.
    /// </summary>
    public SshCommand CopyFilesToContainer(string containerId, string globalOutputPath, string containerOutputPath)
    {
        var type = DockerCommandType.CopyFilesToContainer;
        var containerInfo = new ContainerInfo()
        {
            ContainerID = containerId,
            GlobalWeightsOutputPath = globalOutputPath,
            ContainerWeightsOutputPath = containerOutputPath,
        };
        return ExecuteCommand(type, containerInfo);
    }

    public SshCommand CopyFilesToSystem(string containerId, string globalOutputPath, string containerOutputPath)
    {
        var type = DockerCommandType.CopyFilesToSystem;
        var containerInfo = new ContainerInfo()
        {
            ContainerID = containerId,
            GlobalWeightsOutputPath = globalOutputPath,
            ContainerWeightsOutputPath = containerOutputPath,
        };
        return ExecuteCommand(type, containerInfo);
    }

    /// <summary>
    /// The caller's instance is passed through. StopContainerOperation sets IsStopped to true on
    /// it.
    /// </summary>
    public SshCommand StopContainer(ContainerInfo containerInfo)
    {
        var type = DockerCommandType.StopContainer;
        return ExecuteCommand(type, containerInfo);
    }

    /// <summary>
    /// Existence depends only on whether stdout has non-whitespace text. For example, empty output
    /// gives false, which leads to RunContainer.
    /// </summary>
    private bool DoesContainerExist(ContainerInfo containerInfo)
    {
        var type = DockerCommandType.FindContainer;
        var checkResult = ExecuteCommand(type, containerInfo);
        return !string.IsNullOrWhiteSpace(checkResult.Result);
    }

    /// <summary>
    /// A new operation is created for every call, so the DockerCommandType an operation sets never
    /// carries over between calls.
    /// </summary>
    public SshCommand ExecuteCommand(DockerCommandType commandType, ContainerInfo? containerInfo = null)
    {
        var operation = _operationFactory.CreateOperation(commandType);
        return operation.PrepareAndExecute(_sshManager, containerInfo);
    }

    /// <summary>
    /// Uses a plain substring match. For example, "sudo docker pull image" raises PullingDocker,
    /// while any other line raises no status.
    /// </summary>
    private void HandleDockerCommand(string command)
    {
        if (command.Contains("docker run") || command.Contains("docker pull"))
        {
            OnCommandExecuted?.Invoke(LLMStatus.PullingDocker.ToString());
        }
    }
}
