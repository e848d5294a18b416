/*
 * Builds the container lookup command from the FindContainer template and runs it over SSH. A null
 * containerInfo passes a null ID, which string.Format renders as empty text in the command.
 */
using System.Resources;
using Selmerel.Core;
using Selmerel.DataTransfer.Server.Components.LLMSupportComponents;
using Renci.SshNet;

namespace Selmerel.DataTransfer.Server.Components.Docker;

public class FindContainerOperation : DockerOperation
{
    protected override string PrepareCommand(ResourceManager resourceManager, ContainerInfo? containerInfo)
    {
        DockerCommandType = DockerCommandType.FindContainer;
        return string.Format(resourceManager.GetString("FindContainer")!, containerInfo?.ContainerID);
    }

    protected override SshCommand Execute(SshManager sshManager, string command)
    {
        return sshManager.RunCommand(command);
    }
}
