/*
 * Marks a type that supports auto deployment through an asynchronous Trigger that returns a Task.
 */
using System.Threading.Tasks;

namespace Selmerel.TransferFlowUI
{
    public interface ISupportAutoDeployment
    {
        Task Trigger();
    }
}
