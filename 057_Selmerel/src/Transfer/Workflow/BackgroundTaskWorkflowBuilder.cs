/*
 * Wraps one background task in a new WorkflowDocument2 holding a single "BackgroundTask" action
 * named after the task. It copies the task name and info into the action's data and marks the
 * action a self-contained loop when the task is a loop.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

public class BackgroundTaskWorkflowBuilder
{
    private readonly string _TaskName;
    private readonly string _TaskInfo;
    private readonly bool _IsLoop;

    public BackgroundTaskWorkflowBuilder(IBackgroundTask task)
    {
        _TaskName = task.TaskName;
        _TaskInfo = task.TaskInfo;
        _IsLoop = task.IsLoop;
    }

    public WorkflowDocument2 Build()
    {
        var document = new WorkflowDocument2()
        {
            Name = _TaskName
        };

        var backgroundTask = new FlowDocumentItemAction("BackgroundTask", _TaskName);
        var itemData = (WorkflowItemDataRunBackgroundTask)backgroundTask.ItemData;

        if (_IsLoop)
        {
            itemData.ActionRole = FlowActionRole.SelfContainedLoop;
        }

        itemData.TaskName = _TaskName;
        itemData.TaskInfo = _TaskInfo;

        document.Actions.Add(backgroundTask);

        return document;
    }
}
