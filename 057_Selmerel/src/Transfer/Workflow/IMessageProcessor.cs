/*
 * Single-method contract that handles one WorkflowMessage per call.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer.Workflow
{
    public interface IMessageProcessor
    {
        void ProcessMessage(WorkflowMessage message);
    }
}
