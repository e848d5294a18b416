using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer.Server.Components.Docker;


/// <summary>
/// Acts as a concrete factory for creating appropriate Docker command executors 
/// based on the specified Docker command type.
/// 
/// This factory is responsible for the selection of the correct Docker operation 
/// to execute based on the requested Docker command type.
/// </summary>
public class DockerOperationFactory
{
    /// <summary>
    /// Creates the appropriate Docker operation based on the specified command type.
    /// </summary>
    /// <param name="commandType">The Docker command type.</param>
    /// <returns>An instance of the <see cref="DockerOperation"/> corresponding to the specified command type.</returns>
    public DockerOperation CreateOperation(DockerCommandType commandType)
    {
        DockerOperation operation = commandType switch
        {
            DockerCommandType.RunContainer => new RunContainerOperation(),
            DockerCommandType.StartContainer => new StartContainerOperation(),
            DockerCommandType.FindContainer => new FindContainerOperation(),
            DockerCommandType.StopContainer => new StopContainerOperation(),
            DockerCommandType.GetAllContainers => new GetAllContainersOperation(),
            DockerCommandType.GetStoppedContainers => new GetStoppedContainersOperation(),
            DockerCommandType.InspectContainer => new InspectContainerOperation(),
            DockerCommandType.RemoveContainer => new RemoveContainerOperation(),
            DockerCommandType.CopyFilesToContainer => new CopyFilesToContainerOperation(),
            DockerCommandType.CopyFilesToSystem => new CopyFilesToSystemOperation(),
            _ => throw new ArgumentOutOfRangeException(nameof(commandType), string.Format(Messages.UnsupportedDockerCommandType.Text, commandType.ToString()))
        };

        return operation;
    }
}
