/*
 * Exception type on which DockerOperation.PrepareAndExecute filters before stopping and flagging
 * the container.
 */
namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

public class ContainerNameConflictException : Exception
{
    public ContainerNameConflictException()
    {
    }

    public ContainerNameConflictException(string message) : base(message)
    {
    }
}
