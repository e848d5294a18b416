/*
 * A named list of work items with no members of its own.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    internal class WorkflowWorkItemList : NamedObjectList<WorkItem>
    {
    }
}
