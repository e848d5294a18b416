/*
 * Fills the InspectContainer template with a container ID and runs it over SSH. The null-forgiving
 * containerInfo means a null argument throws here. ParsePortBindings then reads the output as a
 * JSON array.
 */
using System.Resources;
using Selmerel.Core;
using Selmerel.DataTransfer.Server.Components.LLMSupportComponents;
using Renci.SshNet;

namespace Selmerel.DataTransfer.Server.Components.Docker;

public class InspectContainerOperation : DockerOperation
{
    protected override string PrepareCommand(ResourceManager resourceManager, ContainerInfo? containerInfo)
    {
        DockerCommandType = DockerCommandType.InspectContainer;
        return string.Format(resourceManager.GetString("InspectContainer")!, containerInfo!.ContainerID);
    }

    protected override SshCommand Execute(SshManager sshManager, string command)
    {
        return sshManager.RunCommand(command);
    }
}
