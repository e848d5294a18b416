using Selmerel.Core;
using Selmerel.DataTransfer.Server.Components.LLMSupportComponents;
using Renci.SshNet;
using System.Resources;

namespace Selmerel.DataTransfer.Server.Components.Docker
{
    /// <summary>
    /// Builds the shell command that copies model weight files out of a container onto the host
    /// system. It formats a resource-string template with the container ID and paths, marks the
    /// container as running, and executes the command through the SSH manager.
    /// </summary>
    public class CopyFilesToSystemOperation : DockerOperation
    {
        private ContainerInfo _containerInfo = new();

        protected override string PrepareCommand(ResourceManager resourceManager, ContainerInfo containerInfo)
        {
            DockerCommandType = DockerCommandType.CopyFilesToSystem;
            containerInfo.IsStopped = false;
            _containerInfo = containerInfo;

            // The arguments differ in order from the copy-to-container command: {0} is the
            // container ID, {1} is the container weights path and {2} is the global weights path.
            return string.Format(
                resourceManager.GetString(nameof(DockerSetupCommands.CopyFilesToSystem)),
                containerInfo?.ContainerID,
                containerInfo?.ContainerWeightsOutputPath,
                containerInfo?.GlobalWeightsOutputPath);
        }

        protected override SshCommand Execute(SshManager sshManager, string command)
        {
            return sshManager.RunCommand(command);
        }
    }
}
