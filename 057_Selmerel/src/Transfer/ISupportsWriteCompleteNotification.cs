/*
 * Exposes a WriteCompleted event carrying WriteCompletedEventArgs.
 */
namespace Selmerel.Transfer
{
    public interface ISupportsWriteCompleteNotification
    {
        event EventHandler<WriteCompletedEventArgs> WriteCompleted;
    }
}
