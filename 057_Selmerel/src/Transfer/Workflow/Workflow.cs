/*
 * Declares WorkflowTask, a FileServerTask with no members of its own marked with ItemTypes, and a
 * three-state Reachability enum whose default is Unknown.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer.Workflow
{
    [ItemTypes]
    public class WorkflowTask : FileServerTask
    {
        
    }

    public enum Reachability
    {
        Unknown,
        Reachable,
        Unreachable
    }
}
