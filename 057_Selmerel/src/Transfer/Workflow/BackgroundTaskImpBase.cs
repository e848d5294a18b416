/*
 * Base for background task implementations: it keeps the flow runtime context, leaves StartTask to
 * subclasses and by default reports no result XML.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

public abstract class BackgroundTaskImpBase : ProcessorBase, IBackgroundTaskImp
{
    public abstract void StartTask();

    protected BackgroundTaskImpBase(IFlowRuntimeContext context, string name)
        : base(name)
    {
        Context = context;
    }
    
    public virtual string GetTaskResultXml()
    {
        return null;
    }
}
