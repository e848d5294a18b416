using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow;

internal class WorkItemOr : WorkItemControlFlow
{
    public WorkItemOr(FlowDocumentContext context, FlowDocumentItemAction task) : base(context, task)
    {
    }

    /// <summary>
    /// Starts as soon as any one predecessor result activates this step; the other branches need
    /// not have reported.
    /// </summary>
    protected override bool IsReadyToStart
    {
        get
        {
            var item = PrecedingActionResults.Any(
                r => IsPredecessorActivatingOr(r.Key, r.Value));

            return item;
        }
    }

    
    private bool IsPredecessorActivatingOr(string predecessorName, JobStatus status)
    {
        // A result from an item that is not a predecessor never activates this step.
        if (!PrecedingItems.Contains(predecessorName))
        {
            return false;
        }

        var precedingItem = PrecedingItems[predecessorName];

        // A predecessor may link here on success, on error, or both.
        var precedingItemIsPredecessorOnSuccess = precedingItem.FollowingSuccessItems.Contains(Name);
        var precedingItemIsPredecessorOnError = precedingItem.FollowingErrorItems.Contains(Name);

        // if both true, then ignore the condition
        if (precedingItemIsPredecessorOnSuccess && precedingItemIsPredecessorOnError)
        {   
            // Linked on both paths, any status activates this step, whatever the status.
            return true;
        }
        
        // if preceding item is predecessor on success, then status should not have terminated
        var hasPrecedingItemSucceeded = precedingItemIsPredecessorOnSuccess && !status.HasTerminated();
        // A success link fires only when the predecessor has not terminated.
        if (hasPrecedingItemSucceeded)
        {
            return true;
        }

        // if preceding item is predecessor on error, then status should have terminated
        var hasPrecedingItemFailed = precedingItemIsPredecessorOnError && status.HasTerminated();
        // An error link fires only when the predecessor has terminated.
        if (hasPrecedingItemFailed)
        {
            return true;
        }

        return false;
    }
}
