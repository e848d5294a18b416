/*
 * Starts or stops the Docker container described by a ContainerInfo, skipping work when the
 * recorded state already matches. The running check reads only the IsStopped flag on
 * ContainerInfo; it does not query Docker. Each operation creates a new DockerManager from the
 * container's VM connection info, and does nothing if that info is missing.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Server.Components.Docker;
using System;
using Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

namespace Selmerel.DataTransfer.Server.Components.Python
{
    public class ContainerStatusManager
    {
        private readonly SshManager _sshManager;
        private readonly ContainerInfo _containerInfo;

        public ContainerStatusManager(ContainerInfo containerInfo)
        {
            _containerInfo = containerInfo;
            // The constructor reads containerInfo.VMConnectInfo directly, so a null containerInfo
            // throws here even though later methods use null-conditional access.
            _sshManager = SshManager.GetInstance(containerInfo.VMConnectInfo);
        }

        public void StopContainer()
        {
            // Stop is skipped unless IsStopped is explicitly false.
            if (!IsContainerRunning())
                return;

            ExecuteContainerOperation(dockerManager => dockerManager.StopContainer(_containerInfo));
        }

        public void StartContainer()
        {
            // A null ContainerInfo counts as not running, so Start goes on, but
            // ExecuteContainerOperation then finds no VM info and does nothing.
            if (IsContainerRunning())
                return;

            ExecuteContainerOperation(dockerManager => dockerManager.RunOrStartContainer());
        }

        private bool IsContainerRunning()
        {
            // Because of the == false comparison, a null info gives false, so the container counts
            // as not running.
            return _containerInfo?.IsStopped == false;
        }

        private void ExecuteContainerOperation(Action<DockerManager> containerOperation)
        {
            if (!TryGetVmInfo(out var vmInfo))
                return;

            var dockerManager = new DockerManager(vmInfo);
            containerOperation(dockerManager);
        }

        private bool TryGetVmInfo(out VMConnectInfo vmInfo)
        {
            vmInfo = _containerInfo?.VMConnectInfo;
            return vmInfo != null;
        }
    }
}
