/*
 * Returns the GetAllContainers template unchanged and runs it over SSH. No placeholder is filled,
 * so any containerInfo is ignored. DockerResponseParser.ParseContainerInfo later reads the output
 * as comma-separated lines.
 */
using System.Resources;
using Selmerel.Core;
using Selmerel.DataTransfer.Server.Components.LLMSupportComponents;
using Renci.SshNet;

namespace Selmerel.DataTransfer.Server.Components.Docker;

public class GetAllContainersOperation : DockerOperation
{
    protected override string PrepareCommand(ResourceManager resourceManager, ContainerInfo? containerInfo = null)
    {
        DockerCommandType = DockerCommandType.GetAllContainers;
        return resourceManager.GetString("GetAllContainers")!;
    }
    
    protected override SshCommand Execute(SshManager sshManager, string command)
    {
        return sshManager.RunCommand(command);
    }
}
