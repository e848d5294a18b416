/*
 * Converts a flow document's legacy parameter handling. It merges every parameter-holder action
 * into one surviving holder, rewrites identifier paths in expressions, layout fields and parameter
 * strings, then deletes the merged holders. The constructor collects the holders, the
 * parameterised actions and the singleton value actions, and builds a document context. Convert
 * runs the steps in order: legacy syntax, merge, expression renaming, parameter renaming, holder
 * removal, a context rebuild with a meta reset, then saving parameter values to XML. Rename parses
 * each expression and passes it to RenameExpressionParameterPath, with ReplacePathImp as the
 * callback that maps each path.
 */
using System;
using System.Collections;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.Parser;
using System.Diagnostics.CodeAnalysis;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class LegacyParameterConverter
{
    /// <summary>
    /// The document's parameter-holder actions; gathered in the constructor and gathered again at
    /// the start of Convert.
    /// </summary>
    private DataflowItemDataParameter[] variableObjects;
    /// <summary>
    /// Set by Convert from the archive; it is null when there is no archive, and every config
    /// lookup then fails.
    /// </summary>
    private ConfigFile configFile;

    public LegacyParameterConverter(FlowDocument document, Core.UserInfo userInfo)
    {
        _document = document;
        variableObjects = _document.Actions.Where(item => item.ItemData is DataflowItemDataParameter)
            .Select(item => (DataflowItemDataParameter)item.ItemData)
            .ToArray();
        // Picks the first holder that has any parameter whose name contains "Variable", otherwise
        // the first holder; it stays null when the document has no holders.
        survivingVariable = variableObjects.FirstOrDefault(item => item.Parameters.OrderBy(ordered => ordered.Name)
                .Any(param => param.Name.Contains("Variable"))) ??
                            variableObjects.FirstOrDefault();
        parameteredActions = _document.Actions.Select(item => item.ItemData).OfType<ISupportsParameters2>()
            .Where(item => item is not DataflowItemDataValuesBase).ToArray();
        // Value actions whose names match no holder; ReplacePathImp leaves a two-part path
        // starting with one of these names unchanged.
        _singletonActions = _document.Actions.Select(item => item.ItemData)
            .OfType<DataflowItemDataValuesBase>()
            .Where(item => variableObjects.All(vo => vo.Name != item.Name)).ToArray();
        // The first context is built without resetting meta objects and is the only one that
        // receives userInfo.
        RefreshContext(userInfo: userInfo);
    }

    /// <summary>
    /// This refresh should happen after the survuging variables updated with the combined variables from other parmeter files. Otherwise all the meta objects will be not updated
    /// </summary>
    /// <param name="reset"></param>
    /// <param name="userInfo"></param>
    private void RefreshContext(bool reset = false, UserInfo userInfo = null)
    {
        if (reset)
        {
            _document.ResetMetaObjects();
        }

        _documentContext = new FlowDocumentContext(_document, nameof(LegacyParameterConverter), userInfo: userInfo)
        {
            Archive = _document.Archive
        };
    }

    public void Convert()
    {
        //until legacy file had a only one parmaeter file
        configFile = _document.Archive?.ConfigFile;
        // Holders are gathered again here, but survivingVariable keeps the choice made in the
        // constructor.
        variableObjects = _document.Actions.Where(item => item.ItemData is DataflowItemDataParameter)
            .Select(item => (DataflowItemDataParameter)item.ItemData)
            .ToArray();
        ConvertLegacySyntax();
        // With no config file and no holders, merging and renaming are skipped, but parameter
        // values are still saved below.
        if (configFile != null || variableObjects.Length > 0)
        {
            ResolveVariablesAndConfigParameters();
            // The rebuild passes no userInfo, so the new context is created with a null user.
            RefreshContext(reset: true);
        }

        // Every parameter-supporting action, including holders and value actions, writes its
        // current values back to XML.
        _document.Actions.Select(item => item.ItemData).OfType<ISupportsParameters2>()
            .ForEach(item => item.SaveParameterValuesToXml());
        return;

        void ResolveVariablesAndConfigParameters()
        {
            if (variableObjects.Length > 1)
            {
                MergeElementsIntoSurvigingVariable();
            }

            // Renaming runs after the merge, so ReplacePathImp finds the moved parameters in
            // survivingVariable.Parameters.
            RenamePathsInExpressions();
            RenamePathsInParameters();

            // Holders are deleted only after renaming, because MergeToSurvigingVariable has
            // already redirected their maps to the survivor.
            if (survivingVariable != null && variableObjects.Length > 1)
            {
                variableObjects.Where(item => item.Name != survivingVariable.Name)
                    .ForEach(item => _document.RemoveAction(item.Name));
            }

            return;
        }
    }

    private void MergeElementsIntoSurvigingVariable()
    {
        variableObjects.Where(item => item.Name != survivingVariable.Name)
            .ForEach(MergeToSurvigingVariable);
    }

    /// <summary>
    /// Copies each parameter whose name the survivor lacks; on a duplicate name the survivor keeps
    /// its own. For example, holder B with X and Y merged into survivor A with Y moves only X. A
    /// non-null value stored in B's parameter XML becomes X's current value before the move.
    /// </summary>
    private void MergeToSurvigingVariable(DataflowItemDataParameter obj)
    {
        if (survivingVariable == null || obj.Name == survivingVariable.Name)
        {
            return;
        }

        // Blank parameter XML gives null data, so the index below is -1 and no stored value is
        // applied.
        var objData = string.IsNullOrWhiteSpace(obj.ParameterXml)
            ? null
            : ObjectXmlConverter.ReadXml(obj.Meta, obj.ParameterXml);

        foreach (var parameter in obj.Parameters
                     .Where(item => !survivingVariable.Parameters.Contains(item.Name)))
        {
            var idx = objData?.Meta.Elements.IndexOf(parameter.Name) ?? -1;
            if (idx >= 0 && objData.GetValue(idx) != null)
            {
                parameter.SetCurrentValue(objData.GetValue(idx));
            }

            survivingVariable.AddParameter(parameter);
        }

        _document.Maps.ObjectRenamed(obj.Name, survivingVariable.Name);
    }

    private void ConvertLegacySyntax()
    {
        // Holders and parameterised actions share one loop, and each element is cast to
        // ISupportsParameters2 by the foreach.
        foreach (var p in new IEnumerable[] { parameteredActions, variableObjects })
        {
            foreach (ISupportsParameters2 item in p)
            {
                item.ResolveLegacySyntax();

                // A second pass with the interpolated properties runs only when the action exposes
                // them.
                ActionParameterInfo objInfo = item.GetInterpolatedProperties();
                if (objInfo is not null)
                {
                    item.ResolveLegacySyntax(objInfo);
                }
            }
        }
    }


    private void RenamePathsInParameters()
    {
        parameteredActions.ForEach(RenameParameterPaths);
    }

    /// <summary>
    /// Returns the new path for a bare name or a dotted path; only the first two parts are
    /// examined. Checks run in this order: empty text; a bare name that is a field of the
    /// container's layout; a path led by a singleton action; a $Config path found in config. Each
    /// of these returns the text unchanged. Next, a name in the survivor becomes "Survivor.name", a
    /// name found only in config becomes "$Config.name", and anything else is unchanged. For
    /// example, "Old.Rate" becomes "Var1.Rate" when the survivor Var1 holds Rate.
    /// </summary>
    private object ReplacePathImp(ExpressionContext expContext, bool addBraces = true, bool addVariableName = true)
    {
        bool HasConfigPrefixAlready(string[] nodes)
        {
            return nodes.Length == 2 && nodes[0] == "$Config";
        }

        string WrapInBraces(string str)
        {
            if (!addBraces)
                return str;
            return "{" + str + "}";
        }

        string expression = expContext.ExpressionText;
        if (string.IsNullOrWhiteSpace(expression))
             return WrapInBraces(expression);

        var nodes = expression.Split('.');
            
        // The looked-up name is the last part of a two-part path, so the holder prefix is dropped
        // and the survivor's name is used instead.
        string value = nodes.Length == 1 ? nodes[0] : nodes[1];

        //Reserved property name 'Field'
        if (nodes.Length == 1 && expContext.ExpressionContainer?.ContainsField(value) == true)
        {
            return WrapInBraces(expression);
        }

        if (nodes.Length == 2 && _singletonActions.Any(item => item.Name == nodes[0]))
        {
            return WrapInBraces(expression);
        }
            
        // A "$Config.x" path whose x is missing from config does not stop here; if the survivor
        // holds x, it becomes "Survivor.x".
        if (HasConfigPrefixAlready(nodes))
        {
            if (configFile?.Contains(value) == true)
            {
                return WrapInBraces(expression);
            }
        }

        if (survivingVariable?.Parameters.Contains(value) == true)
        {
            return WrapInBraces(addVariableName ? survivingVariable.Name + "." + value : value);
        }

        if (configFile?.Contains(value) == true)
        {
            return WrapInBraces("$Config." + value);
        }

        return WrapInBraces(expression);
    }

    private void RenamePathsInExpressions()
    {
        // First pass: the plain expressions of each expression-holding action.
        _document.Actions.Select(item => item.ItemData).OfType<IHasExpression>().ForEach(item =>
        {
            foreach (var expression in item.Expressions)
            {
                RenameExpression(item, expression);
            }
        });

        // Second pass: layout field expressions, walked recursively through child and referenced
        // layouts.
        _document.Actions.Select(item => item.ItemData).OfType<IHasLayout>().ForEach(item =>
        {
            if (item.Layout == null)
                return;

            void FieldRenameRecursive(BaseLayout layout)
            {
                layout?.Fields.ForEach(field =>
                {
                    if (string.IsNullOrWhiteSpace(field.Expression))
                        return;

                    try
                    {
                        // For a layout owner that holds no expressions, the container is null, so
                        // the field-name check in ReplacePathImp is skipped.
                        var expContext = new ExpressionContext(item as IHasExpression, field.Expression);
                        field.Expression = Rename(expContext);
                    }
                    catch (LangException)
                    {
                    }
                });

                layout?.Children.ForEach(FieldRenameRecursive);
                layout?.Referenced.ForEach(FieldRenameRecursive);
            }

            FieldRenameRecursive(item.Layout);
        });
    }

    /// <summary>
    /// Parses the text, rewrites every path through ReplacePathImp without braces and with the
    /// holder name prefixed, and returns the rebuilt expression text. Null or empty input is
    /// returned unchanged. Parser errors are rethrown as LangException, which the callers in this
    /// class catch so that the original text is kept.
    /// </summary>
    private string Rename(ExpressionContext expContext)
    {
        try
        {
            ExpressionContext renameContext = expContext;
            var expString = renameContext.ExpressionText;
            if (string.IsNullOrEmpty(expString))
                return expString;

            var expr = LangProcessor.ParseExpression(expString);
            var renamer = new RenameExpressionParameterPath(i => ReplacePathImp(i, false), renameContext);
            var result = renamer.Process(expr);
            return result.ToString();
        }
        catch (CPException e)
        {
            throw new LangException(e.Message, e);
        } 
    }

    private ParameterInfo CreateParameterInfo(ISupportsParameters2 isp, ParameterInfoSingleValue parameter, string paramStr)
    {
        // Processor is Rename, so context.Process applies the same path rewriting to parameter
        // text, with enclosures kept.
        return new ParameterInfo
        {
            ActionName = isp.Name,
            ParameterName = parameter.Name,
            ParameterStr = paramStr,
            Processor = Rename,
            KeepEnclosures = true
        };
    }

    /// <summary>
    /// Writes the renamed text back through the expression's setter; blank or unparseable
    /// expressions are left unchanged.
    /// </summary>
    private void RenameExpression(IHasExpression container, ExpressionWithSetter expression)
    {
        if (string.IsNullOrWhiteSpace(expression.Expression))
            return;

        try
        {
            var expContext = new ExpressionContext(container, expression.Expression);
            var replaced = Rename(expContext);
            expression.SetValue(replaced);
        }
        catch (LangException)
        {
        }
    }

    /// <summary>
    /// Rewrites one action's parameters in three groups: its own single-value parameters, any
    /// legacy compatibility parameter lists, and then its interpolated properties through
    /// ResolveLegacySyntax and ResolveParameters with Rename. All three groups use a parameter
    /// context on the current document context with a null trace writer.
    /// </summary>
    private void RenameParameterPaths(ISupportsParameters2 isp)
    {
        var context = new ParameterContext(_documentContext, isp.Name, TraceWriter.Null);

        ProcessParameterList(isp.GetParameters().Parameters);

        if (isp is IHasLegacyParameterForCompatibility legacyParameters)
        {
            legacyParameters.ParameterInfo?.ActionParameters.ForEach(item => ProcessParameterList(item.Parameters));
        }

        ActionParameterInfo info = isp.GetInterpolatedProperties();
        if (info is null)
        {
            return;
        }

        isp.ResolveLegacySyntax(info);

        isp.ResolveParameters(info, context, Rename, true);

        return;

        void ProcessParameterList(ParameterInfoList parameters)
        {
            parameters.OfType<ParameterInfoSingleValue>().ForEach(ProcessParameter);
        }

        void ProcessParameter(ParameterInfoSingleValue parameter)
        {
            // Because && binds tighter than ||, a parameter is skipped when it is null or when
            // both its strings are null or empty.
            if (parameter is null || string.IsNullOrEmpty(parameter.CurrentValueStr) &&
                string.IsNullOrEmpty(parameter.NewValueStr))
                return;

            // The check is for null rather than empty, so an empty current string is still
            // processed when a new value is present.
            if (parameter.CurrentValueStr != null)
            {
                var param = CreateParameterInfo(isp, parameter, parameter.CurrentValueStr);
                parameter.CurrentValueStr = context.Process(param);
            }

            if (parameter.NewValueStr != null)
            {
                var param = CreateParameterInfo(isp, parameter, parameter.NewValueStr);
                parameter.NewValueStr = context.Process(param);
            }

            // SetValues runs only after both strings have been rewritten.
            parameter.SetValues();
        }
    }

    #region Variables

    /// <summary>
    /// Receives the merged parameters and keeps its own name; it is null when the document has no
    /// holders.
    /// </summary>
    private DataflowItemDataParameter survivingVariable;
    private ISupportsParameters2[] parameteredActions;
    private readonly FlowDocument _document;
    private FlowDocumentContext _documentContext;
    private readonly DataflowItemDataValuesBase[] _singletonActions;

    #endregion
}
