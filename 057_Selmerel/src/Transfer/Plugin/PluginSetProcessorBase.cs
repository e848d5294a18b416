/*
 * Base for asynchronous plugin processors that take tasks through Process and report results
 * through TaskCompleted. RaiseTaskCompleted gives a data object the context's path cache, when one
 * exists, before raising the event.
 */
using Selmerel.Core;
using System;
using System.Xml.XPath;

namespace Selmerel.Transfer.Plugin;

public abstract class PluginSetProcessorBase : AsyncProcessorBase, IObjectBufferedSetProcessor
{
    public abstract void Process(object task);

    protected PluginSetProcessorBase(string name) : base(name)
    {
    }

    protected void RaiseTaskCompleted(object value)
    {
        if (value is CDataObject dataObject)
        {
            if (Context?.ObjectPathCache != null)
            {
                dataObject.PathCache = Context.ObjectPathCache;
            }
        }

        // With no subscribers, nothing is raised.
        TaskCompleted?.Invoke(this, new ObjectProcessorEventArgs { Value = value });
    }

    public event EventHandler<ObjectProcessorEventArgs> TaskCompleted;
}
