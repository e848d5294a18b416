/*
 * Returns the GetStoppedContainers template unchanged and runs it over SSH. The output is split
 * into one ID per line by DockerResponseParser.ParseContainerIds, and DockerPortChecker inspects
 * each of those IDs.
 */
using System.Resources;
using Selmerel.Core;
using Selmerel.DataTransfer.Server.Components.LLMSupportComponents;
using Renci.SshNet;

namespace Selmerel.DataTransfer.Server.Components.Docker;

public class GetStoppedContainersOperation : DockerOperation
{
    protected override string PrepareCommand(ResourceManager resourceManager, ContainerInfo? containerInfo = null)
    {
        DockerCommandType = DockerCommandType.GetStoppedContainers;
        return resourceManager.GetString("GetStoppedContainers")!;
    }
    
    protected override SshCommand Execute(SshManager sshManager, string command)
    {
        return sshManager.RunCommand(command);
    }
}
