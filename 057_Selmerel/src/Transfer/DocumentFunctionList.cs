/*
 * Builds the catalogue of flow-level functions that rules can call. It adds one entry per detached
 * action of the document and of the project's shared items, then the built-in set-variable, abort,
 * trace and event functions. Each entry is a RuleFunction with a name, a category, a return type
 * and ordered parameters, and SetProperties runs on it before it is added. Detached actions are
 * listed as their action name with a $ prefix, which DocumentFunctionInvoker strips again to find
 * the chain item.
 */
using System;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class DocumentFunctionList : FunctionList
{
    const string STR_Variable = "variable";

    readonly string STR_Category = Strings.FlowLevelFunctions;

    public DocumentFunctionList(FlowDocument document, IProjectContext archive)
    {
        // A missing archive or shared items provider gives an empty collection, so only the
        // document's own detached actions are listed.
        var detachedActions = archive?.SharedItemsProvider?.GetDetachedTransformations() ?? [];

        document.DetachedActions.Concat(detachedActions).ForEach(AddFunction);

        AddVariableFunctions();
    }

    void AddVariableFunctions()
    {
        // Set-variable entries take the variable name as a string first and the value second, so a
        // call reads like $SetVariableMin("count", 5). The increment entry takes only the name and
        // returns long.
        var setVariable = AddWithFirstParam("$SetVariable");
        setVariable.Description = Strings.SetsTheFlowVariableToTheSpecifiedValue;
        setVariable.Parameters.Add(new Parameter(Strings.value, typeof(object)));

        var setMinVariable = AddWithFirstParam("$SetVariableMin");
        setMinVariable.Parameters.Add(new Parameter(Strings.value, typeof(object)));
        setMinVariable.Description = Strings.SetsTheFlowVariableToTheMinimumOfTheCurrentValueAndTheSpecifiedValue;

        var setMaxVariable = AddWithFirstParam("$SetVariableMax");
        setMaxVariable.Parameters.Add(new Parameter(Strings.value, typeof(object)));
        setMaxVariable.Description = Strings.SetsTheFlowVariableToTheMaximumOfTheCurrentValueAndTheSpecifiedValue;

        var setVariableIncrement = AddWithFirstParam("$SetVariableIncrement", typeof(long));
        setVariableIncrement.Description = Strings.IncrementsTheFlowVariableByOne;

        // Abort, trace and event take no variable name and return string by default. Trace and
        // event take the message and then the severity text, the positions the invoker reads.
        var abortFunction = AddFunction("$Abort");
        AddParameter(abortFunction, Strings.ErrorMessage, typeof(string));

        var traceFunction = AddFunction("$AddTrace");
        AddParameter(traceFunction, Strings.Message, typeof(string));
        AddParameter(traceFunction, Strings.ErrorWarningOrInfo, typeof(string));

        var eventFunction = AddFunction("$AddEvent");
        AddParameter(eventFunction, Strings.Message, typeof(string));
        AddParameter(eventFunction, Strings.ErrorWarningOrInfo, typeof(string));
    }

    void AddParameter(RuleFunction function, string name, Type type)
    {
        function.Parameters.Add(new Parameter(name, type));
    }

    /// <summary>
    /// Adding the variable parameter right after creation keeps it first in every entry built here.
    /// </summary>
    RuleFunction AddWithFirstParam(string functionName, Type returnValue = null)
    {
        var function = AddFunction(functionName, returnValue);
        function.Parameters.Add(new Parameter { Name = STR_Variable, Type = typeof(string) });
        return function;
    }

    RuleFunction AddFunction(string functionName, Type returnValue = null)
    {
        var function = new RuleFunction
        {
            Name = functionName,
            Category = STR_Category,
            ReturnType = returnValue ?? typeof(string)
        };

        function.SetProperties();
        Add(function);
        return function;
    }

    void AddFunction(FlowDocumentItemAction action)
    {
        var function = new RuleFunction
        {
            Name = $"${action.Name}",
            Category = "Detached Actions"
        };

        // The cast expects each detached action's item data to implement ISupportsDetached; any
        // other item data throws InvalidCastException.
        var itemData = (ISupportsDetached)action.ItemData;

        // A declared type other than DataType.Any maps to its system type.
        if (itemData.DetachedReturnDataType != DataType.Any)
        {
            function.ReturnType = itemData.DetachedReturnDataType.GetSystemType();
        }
        else
        {
            // default return type will be string

            function.ReturnType = typeof(string);
        }

        function.Description = action.Description;

        // Parameters keep the order of DetachedParameters, and only those that implement
        // IDescribeable get a description.
        if (itemData.DetachedParameters is not null)
        {
            foreach (var param in itemData.DetachedParameters)
            {
                var parameter = new Parameter
                {
                    Name = param.Name,
                    Type = param.Type
                };

                if (param is IDescribeable describeable)
                {
                    parameter.Description = describeable.Description;
                }

                function.Parameters.Add(parameter);
            }
        }

        function.SetProperties();

        Add(function);
    }
}
