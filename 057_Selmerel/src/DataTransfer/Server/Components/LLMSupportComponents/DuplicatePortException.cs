/*
 * Exception for a host port already in use. DockerOperation.PrepareAndExecute filters on it, and
 * StartContainerOperation retries on it.
 */
namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

public class DuplicatePortException : Exception
{
    public DuplicatePortException()
    {
    }

    public DuplicatePortException(string message) : base(message)
    {
    }
}
