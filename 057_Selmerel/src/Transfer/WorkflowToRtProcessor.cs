/*
 * Runs a workflow action as a runtime dataflow step for each task. The context action is cloned
 * through XML serialization, and values from the task's mapped record are wrapped into the clone's
 * item data. The clone then runs in a one-off workflow document with the document's first
 * parameter action. The engine starts on a thread-pool task while Process polls until the engine
 * completes or an engine event records ErrorInfo. An error is thrown from ErrorInfo; otherwise the
 * action's output is raised as the task's result.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

public class WorkflowToRtProcessor : AsyncSetProcessorBase
{
    public WorkflowToRtProcessor(DataflowRuntimeContext context) : base(context.Action.Name)
    {
        Context = context;
    }

    public override void Process(IDataflowTask task)
    {
        // Wrapping inputs into a clone keeps each task's values out of the shared context action.
        FlowDocumentItemAction action = XmlConverter.CloneWithXmlSerialization<FlowDocumentItemAction>(Context.Action, false);
        var itemData = (WorkflowItemDataBase)action.ItemData;
        DataflowChainItemBase chainItem = ((DataflowRuntimeContext)Context).ChainItem;
        ObjectPathDictionary<object> mappedValues = GetMappedValues(task.Mapped, chainItem);
        WorkflowInputOutputHelper.WrapInbound(itemData, task.Mapped, mappedValues, Context);
        RunWorkflowAction(action);
    }

    private void RunWorkflowAction(FlowDocumentItemAction action)
    {
        // For example, a processor named "Load" and an action named "Step1" give a document named
        // "Load_Step1".
        var document = new WorkflowDocument2 { Name = Name + "_" + action.Name };
        document.Actions.Add(action);

        // Only the first parameter action is copied into the document; when none exists, no
        // variables action is added.
        FlowDocumentItemAction parameterAction = Context.DocumentInstance.Document.Actions
            .FirstOrDefault(item => item.ItemData is DataflowItemDataParameter);
        AddVariables(document, parameterAction);

        string userName = Context.DocumentContext.Document.GetValueFromContext("UserName");
        // The one-off document takes the running document's archive and archive path.
        document.Archive = Context.DocumentInstance.Document.Archive;
        document.ArchivePath = Context.DocumentInstance.Document.ArchivePath;

        WorkflowEngine engine = WorkflowEngine.Create(document, Context, userName);
        IDataObject restContext = Context.DocumentContext.Document.GetRestContext();
        IDataObject variables = Context.DocumentContext.Variables;
        engine.RtContext = new WorkflowToRtContext(restContext, variables);

        // Handlers are attached before Initialize and StartEngine, so events raised during the run
        // reach them.
        AttachDelegates(engine);
        engine.Initialize();
        // Process blocks until WaitForCompletion returns, so each task finishes before Process
        // returns.
        Task.Run(engine.StartEngine);
        WaitForCompletion(engine, action);
    }

    private static void AddVariables(WorkflowDocument2 document, FlowDocumentItemAction variable)
    {
        if (variable != null)
        {
            document.Actions.Add(variable);
        }
    }

    private void WaitForCompletion(WorkflowEngine engine, FlowDocumentItemAction action)
    {
        // Polls every 100 ms and stops early once any handler has set ErrorInfo.
        while (!engine.IsCompleted)
        {
            if (ErrorInfo is not null)
            {
                break;
            }
            Task.Delay(100).Wait();
        }

        engine.Dispose();
        PostCompletion(engine, action);
    }

    private void PostCompletion(WorkflowEngine engine, FlowDocumentItemAction action)
    {
        if (ErrorInfo is not null)
        {
            // A recorded error comes before output, even if the engine also completed.
            throw ErrorInfo.BuildException();
        }

        if (engine.IsCompleted)
        {
            IDataObject output = engine.GetOutputData(action.Name);
            RaiseTaskCompleted(output, false);
        }
    }

    private void AttachDelegates(WorkflowEngine engine)
    {
        // The three failure events all write ErrorInfo, so the last one raised wins.
        engine.Ended += (_, _) => RaiseCompleted();
        engine.JobTerminating += (_, args) => ErrorInfo = args.ErrorInfo;
        engine.VerificationFailed += (_, args) => ErrorInfo = args.ErrorInfo;
        engine.UnhandledException += (_, info) => ErrorInfo = info.ErrorInfo;
    }

    private static ObjectPathDictionary<object> GetMappedValues(RecordObject mapped, DataflowChainItemBase chainItem)
    {
        var values = new ObjectPathDictionary<object>();
        // User anchor maps are skipped. When two maps end at the same path, AddIfNotPresent keeps
        // the first value read.
        foreach (ObjectPath path in chainItem.Dependency.Maps
                     .Where(m => m.MapLinkType != MapType.UserAnchor)
                     .Select(m => m.EndPath))
        {
            object value = path.GetValue(mapped);
            values.AddIfNotPresent(path, value);
        }
        return values;
    }
}
