using System.Resources;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.DataTransfer.Server.Components.LLMSupportComponents;
using Renci.SshNet;

namespace Selmerel.DataTransfer.Server.Components.Docker;

/// <summary>
/// Defines an abstract base for executing Docker commands using SSH, encapsulating command preparation and execution processes.
/// </summary>
public abstract class DockerOperation
{
    private ResourceManager _resourceManager = new ("Selmerel.DataTransfer.Server.Components.LLMSupportComponents.DockerSetupCommands", 
        typeof(DockerSetupCommands).Assembly);

    private static readonly Regex ContainerNamePattern = new("^/?[a-zA-Z0-9][a-zA-Z0-9_.-]*$", RegexOptions.Compiled);

    /// <summary>
    /// Prepares the required Docker command, including environment setup and command string construction.
    /// </summary>
    /// <param name="resourceManager">The <see cref="ResourceManager"/> instance used to retrieve the command templates.</param>
    /// <param name="containerInfo">The informations of the Docker container.<see cref="ContainerInfo"/>.</param>
    /// <returns>The command prepared for execution.</returns>
    protected abstract string PrepareCommand(ResourceManager resourceManager, ContainerInfo? containerInfo);

    /// <summary>
    /// Executes the prepared Docker command on the remote server.
    /// </summary>
    /// <param name="sshManager">An <see cref="SshManager"/> instance for executing SSH operations.</param>
    /// <param name="command">The prepared command to be executed.</param>
    /// <returns>The result of the SSH command execution as an <see cref="SshCommand"/>.</returns>
    protected abstract SshCommand Execute(SshManager sshManager, string command);
    
    public DockerCommandType DockerCommandType { get; set; }

    /// <summary>
    /// Prepares and executes the Docker command operation as a public entry point.
    /// </summary>
    /// <param name="sshManager">An instance of <see cref="SshManager"/> for SSH operations.</param>
    /// <param name="containerInfo">Docker container info</param>
    /// <returns>The result of the Docker command execution as an <see cref="SshCommand"/>.</returns>
    public SshCommand PrepareAndExecute(SshManager sshManager, ContainerInfo? containerInfo = null)
    {
        ValidateContainerId(containerInfo?.ContainerID);
        try
        {
            var command = PrepareCommand(_resourceManager, containerInfo);
            sshManager.Connect();

            return Execute(sshManager, command);
        }
        catch (Exception exception) when (exception is DuplicatePortException or ContainerNameConflictException)
        {
            if (containerInfo != null)
            {
                HandleException(containerInfo);
            }
            throw;
        }
    }
    
    private static void ValidateContainerId(string? containerId)
    {
        if (!string.IsNullOrEmpty(containerId) && !ContainerNamePattern.IsMatch(containerId))
        {
            throw new ArgumentException("Invalid container name or ID.", nameof(containerId));
        }
    }

    private void HandleException(ContainerInfo containerInfo)
    {
        containerInfo.IsRemovable = true;
        var dockerManager = new DockerManager(containerInfo.VMConnectInfo);
        dockerManager.StopContainer(containerInfo);
    }

}
