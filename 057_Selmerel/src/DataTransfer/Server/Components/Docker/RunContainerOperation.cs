using System.Resources;
using Selmerel.Core;
using Selmerel.DataTransfer.Server.Components.LLMSupportComponents;
using Renci.SshNet;

namespace Selmerel.DataTransfer.Server.Components.Docker;

/// <summary>
/// Checks that the configured host port is free, then fills the DockerRunCommand template with the
/// port and container ID and runs it over SSH.
/// </summary>
public class RunContainerOperation : DockerOperation
{
    protected override string PrepareCommand(ResourceManager resourceManager, ContainerInfo containerInfo)
    {
        DockerCommandType = DockerCommandType.RunContainer;
        containerInfo.IsStopped = false;

        // The checker builds its own DockerManager, so an ID is generated for it. A stopped
        // container bound to the same port raises DuplicatePortException here, before any command
        // runs.
        var dockerPortChecker = new DockerPortChecker(containerInfo?.VMConnectInfo);
        dockerPortChecker.CheckPortUsage(containerInfo!.VMConnectInfo.Port);

        return string.Format(resourceManager.GetString("DockerRunCommand")!, containerInfo?.VMConnectInfo.Port, containerInfo?.ContainerID);
    }

    protected override SshCommand Execute(SshManager sshManager, string command)
    {
        return sshManager.RunCommand(command);
    }
}
