/*
 * Starts an existing container over SSH. If the SSH error handlers report a taken port, it creates
 * a new container through the run operation, using the same ContainerInfo.
 */
using System.Resources;
using Selmerel.Core;
using Selmerel.DataTransfer.Server.Components.LLMSupportComponents;
using Renci.SshNet;

namespace Selmerel.DataTransfer.Server.Components.Docker;

public class StartContainerOperation : DockerOperation
{
    /// <summary>
    /// Keeps the ContainerInfo from PrepareCommand so that Execute, which receives only the command
    /// string, can hand it to the retry.
    /// </summary>
    private ContainerInfo _containerInfo = new ContainerInfo();
        
    protected override string PrepareCommand(ResourceManager resourceManager, ContainerInfo containerInfo)
    {
        DockerCommandType = DockerCommandType.StartContainer;
        // IsStopped is cleared before the command runs, so the flag is already false even when the
        // start fails.
        containerInfo.IsStopped = false;
        
        _containerInfo = containerInfo;

        return string.Format(resourceManager.GetString("StartContainer")!, containerInfo?.ContainerID);
    }

    protected override SshCommand Execute(SshManager sshManager, string command)
    {
        SshCommand sshCommand = null!;
        try
        {
            sshCommand = sshManager.RunCommand(command);
        }
        catch (DuplicatePortException)
        {
            RetryContainerOnNewPort(sshManager);
        }
        return sshCommand;
    }
    
    /// <summary>
    /// Goes through the factory and PrepareAndExecute, so the new operation does its own port check
    /// and conflict handling.
    /// </summary>
    private void RetryContainerOnNewPort(SshManager sshManager)
    {
        var type = DockerCommandType.RunContainer;
        var dockerCommand = new DockerOperationFactory().CreateOperation(type);
        dockerCommand.PrepareAndExecute(sshManager, _containerInfo);
    }
}
