/*
 * Contract for objects carrying a WaitForExecution flag that can be read and written.
 */
namespace Selmerel.Transfer.AiAgent;

public interface IHasWaitForExecution
{
    bool WaitForExecution { get; set; }
}
