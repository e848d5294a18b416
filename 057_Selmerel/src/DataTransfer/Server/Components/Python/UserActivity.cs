/*
 * Ties a user's container to activity checks. ConfigureContainer removes the container when the
 * activity text shows more than an hour of inactivity and VM connection info is present.
 * StartContainer and StopContainer delegate to a ContainerStatusManager built from the same
 * ContainerInfo at construction.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.Server.Components.Docker;
using Selmerel.DataTransfer.Server.Components.LLMSupportComponents;
using System.Resources;

namespace Selmerel.DataTransfer.Server.Components.Python
{
    public class UserActivity
    {
        private readonly ContainerStatusManager _containerStatusManager;
        private readonly UserInactivityChecker _inactivityChecker;
        private static readonly ResourceManager ResourceManager = new(typeof(DockerSetupCommands));
        public ContainerInfo ContainerInfo { get; set; }

        public UserActivity(ContainerInfo containerInfo)
        {
            // The public setter can replace ContainerInfo later, but the ContainerStatusManager
            // created below keeps the instance passed to this constructor.
            ContainerInfo = containerInfo;
            _inactivityChecker = new UserInactivityChecker();
            _containerStatusManager = new ContainerStatusManager(containerInfo);
        }

        public void ConfigureContainer(string activity, TrainingStatus trainingStatus)
        {
            // An activity string that cannot be parsed counts as active, so the container is kept.
            if (!_inactivityChecker.IsUserInactive(activity))
                return;

            if (ContainerInfo?.VMConnectInfo != null)
            {
                var dockerManager = new DockerManager(ContainerInfo.VMConnectInfo);
                // Removal goes through a new DockerManager rather than the status manager, and
                // does not change IsStopped on ContainerInfo.
                dockerManager.RemoveContainer(ContainerInfo.ContainerID);
            }
        }
        
        public void StartContainer()
        {
            _containerStatusManager.StartContainer();
        }

        public void StopContainer()
        {
            _containerStatusManager.StopContainer();
        }
    }
}
