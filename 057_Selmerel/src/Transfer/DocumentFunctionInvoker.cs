/*
 * Resolves and runs the dollar-prefixed functions that rules call during a flow. A call comes in
 * through Invoke, and GetActionName turns the function name into the name of a chain item, caching
 * that mapping in FunctionAction. The call is then either handled in place or handed to that chain
 * item's ProcessDetached. $Abort, $AddTrace and $AddEvent are handled in place because the
 * constructor seeds them with an empty action name. All set-variable functions resolve to the
 * document's single variable action, taken from the chain.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class DocumentFunctionInvoker : DisposableBase, IFunctionInvoker
{
    const string FunctionInvoker = nameof(FunctionInvoker);

    /// <summary>
    /// Cache from function name to action name, where the empty string marks functions run by
    /// InvokeFlowFunction. Because it is concurrent, TryGetValue and TryAdd need no lock, and a
    /// lost TryAdd race keeps an entry computed the same way.
    /// </summary>
    readonly ConcurrentDictionary<string, string> FunctionAction = new();
    readonly SharedPipelineResources SharedResources;
    readonly FlowDocumentItemAction VariableAction;

    /// <summary>
    /// Only the keys are used: membership routes a name to VariableAction. The $Abort, $AddEvent
    /// and $AddTrace keys are never reached, because FunctionAction is seeded with them and answers
    /// first.
    /// </summary>
    readonly Dictionary<string, string>
        variableFunctions = new()
        {
            { "$SetVariable", string.Empty },
            { "$SetVariableIncrement", string.Empty },
            { "$SetVariableMin", string.Empty },
            { "$SetVariableMax", string.Empty },
            { "$Abort", string.Empty },
            { "$AddEvent", string.Empty },
            { "$AddTrace", string.Empty }
        };

    TraceWriter _traceWriter;
    DataflowChain Chain;

    public DocumentFunctionInvoker(SharedPipelineResources sharedResources, DataflowChain chain)
    {
        Chain = chain;
        VariableAction = Chain.VariableAction;
        SharedResources = sharedResources;

        // An empty action name makes Invoke run these three directly instead of looking for a
        // chain item.
        FunctionAction.TryAdd("$Abort", string.Empty);
        FunctionAction.TryAdd("$AddEvent", string.Empty);
        FunctionAction.TryAdd("$AddTrace", string.Empty);

        TraceWriter = sharedResources.TraceWriter;
    }

    public string Name => FunctionInvoker;

    public void Initialize()
    {
    }

    public void Close()
    {
    }

    public void Reset()
    {
    }

    public void Terminate()
    {
    }

    public void Start()
    {
    }

    public event EventHandler<UnhandledErrorEventArgs> UnhandledException;
    public event EventHandler<UnhandledErrorEventArgs> Terminated;
    public event EventHandler<EventArgs> Completed;

    /// <summary>
    /// Falls back to TraceWriter.Null when nothing was assigned, so callers can write traces
    /// without checking for null.
    /// </summary>
    public TraceWriter TraceWriter
    {
        get => _traceWriter ?? TraceWriter.Null;
        set => _traceWriter = value;
    }

    public void ReInitialize()
    {
    }

    public void RaiseUnhandledException(Exception ex)

    {
        RaiseUnhandledException(new UnhandledErrorEventArgs
        {
            ErrorInfo = new ErrorInfo(ex)
        });
    }

    public void RaiseTerminated(ErrorInfo errorInfo)
    {
        Terminated?.Invoke(this, new UnhandledErrorEventArgs
        {
            ErrorInfo = errorInfo
        });
    }

    public void RaiseCompleted() => Completed?.Invoke(this, EventArgs.Empty);

    protected virtual void RaiseUnhandledException(UnhandledErrorEventArgs e) => UnhandledException?.Invoke(this, e);

    /// <summary>
    /// In this flat form the first element is the function name and the rest are its arguments, so
    /// the array must hold at least one element. For example ("$AddTrace", "msg", "Warning") calls
    /// the named overload with "$AddTrace" and ["msg", "Warning"].
    /// </summary>
    public object Invoke(params object[] parameters)
    {
        var functionName = (string)parameters[0];

        var inputParams = new object[parameters.Length - 1];

        for (var paramIndex = 0; paramIndex < inputParams.Length; paramIndex++)
        {
            inputParams[paramIndex] = parameters[paramIndex + 1];
        }

        return Invoke(functionName, inputParams);
    }

    public object Invoke(string functionName, params object[] parameters)
    {
        var actionName = GetActionName(functionName, parameters);

        // if it's variable action or $Trace/$Abort/$Event then execute accordingly
        // no need to create/manipulate chain items here.

        if (actionName == string.Empty)
        {
            return InvokeFlowFunction(functionName, parameters);
        }

        // otherwise, we'll have to manipulate the Chain Items

        var actionChainItem = Chain?.AllItems[actionName];

        // A null item, such as when disposal has cleared Chain, makes the call return null.
        if (actionChainItem is null)
        {
            return default;
        }

        return actionChainItem.ProcessDetached(functionName, parameters);
    }

    /// <summary>
    /// parameters[0] is the message, and for trace and event parameters[1] is the code or severity
    /// text. Arguments that are not strings become null through the as casts. Trace and event
    /// return 0, while $Abort throws CPAbortRequestedException carrying the message.
    /// </summary>
    private object InvokeFlowFunction(string functionName, object[] parameters)
    {
        switch (functionName)
        {
            case "$Abort":

                throw new CPAbortRequestedException(parameters[0] as string);

            case "$AddTrace":

                var errorCode = parameters[1] as string;

                SharedResources.AddTrace(parameters[0] as string, errorCode);
                break;

            case "$AddEvent":

                var severity = parameters[1] as string;

                SharedResources.AddServerEvent(parameters[0] as string, severity);
                break;
        }

        return 0;
    }

    /// <summary>
    /// Resolves each function name once and caches the result. "$SetVariableMax" gives
    /// VariableAction.Name, "$Lookup" gives "Lookup", and a name without a leading $ stays as it
    /// is. A missing variable action throws before anything is cached, so every later set-variable
    /// call throws again.
    /// </summary>
    private string GetActionName(string functionName, params object[] parameters)
    {
        if (FunctionAction.TryGetValue(functionName, out var actionName))
        {
            return actionName;
        }

        // for e.g. $SetVariable, $SetVariableIncrement should have the same variable action name

        if (variableFunctions.ContainsKey(functionName))
        {
            if (VariableAction == null)
            {
                throw new TransferException(Messages.NoVariableActionFoundInTheDocument_CannotSetVariable.Text);
            }

            actionName = VariableAction.Name;
        }

        // other functions/flow-level remote actions with '$' are generated as Action names without '$'
        else
        {
            actionName = functionName[0] == '$' ? functionName[1..] : functionName;
        }

        FunctionAction.TryAdd(functionName, actionName);

        return actionName;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        // With the chain reference dropped, later Invoke calls that need a chain item return null.
        if (disposing)
        {
            Chain = null;
        }
    }
}
