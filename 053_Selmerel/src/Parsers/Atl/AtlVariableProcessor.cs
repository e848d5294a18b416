/*
 * Evaluates the script's variable commands into one data object that expressions can read. The
 * constructor does all the work: it loads config-file parameters from the script's archive and
 * builds meta for the variables plus the config parameters. It then declares the data object to a
 * NetInterpreter as Variables and stores the config values followed by each error-free variable's
 * value. GetExpressionValue uses that interpreter and reports failures into the script's messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;

namespace Selmerel.Parsers.Atl;

public class AtlVariableProcessor
{

    readonly AtlScript Script;
    private NetInterpreter VariableInterpreter;

    public readonly IDataObject VariableData;
    public readonly LangMessageInfo[] Messages;
    private AtlConfigParameterProcessor ConfigParameterProcessor;

    public AtlVariableProcessor(AtlScript script, int index)
    {
        Script = script;
        ConfigParameterProcessor = new AtlConfigParameterProcessor(Script.Archive);
        (VariableData, var messages) = CreateVariableObject(index);
        Messages = messages.ToArray();
    }

    private (IDataObject, IEnumerable<LangMessageInfo>) CreateVariableObject(int index)
    {
        var enumerable = new List<LangMessageInfo>();

        if (Script.Commands.Count == 0)
        {
            // no variables in configuration
            return (new CDataObject(AtlMetaObject.Null, null), enumerable);
        }

        // LastIndexOf gives -1 when there are no variables, so any non-negative index takes the
        // shortcut. With variables at positions 0 and 3, index 5 skips evaluation but index 3 does
        // not; a negative index goes on to evaluation.
        if (index >= 0)
        {
            /* optimization: if index > last variable, variables are already computed */
            if (Script.Commands.LastIndexOf(item => item is AtlVariable) < index)
            {
                return (new CDataObject(AtlMetaObject.Null, null), enumerable);
            }
        }

        var meta = BuildVariableMeta();
        var variableData = new CDataObject(meta, null);

        VariableInterpreter = new NetInterpreter(false);
        VariableInterpreter.Declare("Variables", variableData);


        // Config values are stored before the variables, so a variable with a config parameter's
        // name overwrites its value.
        ConfigParameterProcessor.ConfigFileParameters?.ForEach(configFileParameter => variableData.SetValue(configFileParameter.Name, configFileParameter.Value));

        // Variables with errors are skipped, and the rest are evaluated in command order.
        Script.Commands.OfType<AtlVariable>().Where(item => !item.Messages.HasErrors).ForEach(variable =>
        {
            if (variable.ValueExpression == null)
            {
                // we have a variable without value
                return;
            }
            var value = GetExpressionValue(variable.ValueExpression);
            variableData.SetValue(variable.Name.Token, value);
        });

        return (variableData, enumerable);
    }

    private AtlMetaObject BuildVariableMeta()
    {
        if (Script.Commands.Count == 0)
        {
            return AtlMetaObject.Null;
        }

        return new AtlMetaObject(GetVariableMetaElements().Union(GetConfigParameterMetaElements()));
    }

    private IEnumerable<IMetaElement> GetVariableMetaElements()
    {
        return Script.Commands.OfType<AtlVariable>().Select(item => new AtlMetaElement(item.Name.Token, item.DataType?.Type ?? DataType.Any));
    }

    /// <summary>
    /// Config parameters whose Name equals a variable's name are dropped, so variables take
    /// precedence in the meta as well as in the values.
    /// </summary>
    private IEnumerable<IMetaElement> GetConfigParameterMetaElements()
    {
        var variableMetaElements = GetVariableMetaElements();
        return ConfigParameterProcessor
            .GetConfigParameterMetaElements()
            .Where(metaElement => 
                !variableMetaElements.Any(variableMetaElement => variableMetaElement.Name == metaElement.Name));
    }

    /// <summary>
    /// Returns null both when there is no inner expression and when evaluation fails. A failure
    /// adds an error at the expression's range, using the first language error message when there
    /// is one and the exception message otherwise.
    /// </summary>
    public object GetExpressionValue(AtlExpression expression)
    {
        if (expression.Expression == null)
        {
            return null;
        }

        try
        {
            var executable = new Expression(expression.Expression.Expression, false);
            executable.Initialize(VariableInterpreter);
            var value = executable.Run(VariableInterpreter);
            return value;
        }
        catch (LangException e)
        {
            var error = e.LangErrorInfos.FirstOrDefault();
            if (error != null)
            {
                Script.Messages.AddError(expression.Expression.TextRange, error.Message);
            }
            else
            {
                Script.Messages.AddError(expression.Expression.TextRange, e.Message);
            }
        }
        catch (Exception e)
        {
            Script.Messages.AddError(expression.Expression.TextRange, e.Message);

        }

        return null;
    }

    /// <summary>
    /// Applies the same shadowing as the variable meta but leaves out the variables themselves; a
    /// script with no commands gives the null meta.
    /// </summary>
    public AtlMetaObject BuildConfigParameterMeta()
    {
        if (Script.Commands.Count == 0)
        {
            return AtlMetaObject.Null;
        }

        return new AtlMetaObject(GetConfigParameterMetaElements());
    }
}
