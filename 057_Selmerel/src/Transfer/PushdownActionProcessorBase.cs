/*
 * Base for processors that fold one dataflow action into the SQL query of the action that precedes
 * it. The constructor resolves that preceding source and its database info from the chain item. In
 * detached mode, SetDetachedContext supplies them later instead. Subclasses answer CanPushdown,
 * and RunPushdown delegates to their Pushdown. Pushdown converts layout expressions to SQL in the
 * order CalculationSequenceBuilder gives, reroutes maps onto new pushdown elements, and removes or
 * replaces document actions. Conversion failures are gathered as plain strings in Messages, and
 * AddMessages writes them to the context's trace writer.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[DebuggerDisplay("{GetType().Name} {ChainItem?.Name}")]
internal abstract class PushdownActionProcessorBase
{
    protected DataflowChainItemBase ChainItem;
    protected PushdownContext Context;
    protected DatabaseInfo DbInfo;
    /// <summary>
    /// When true, the constructor resolves nothing, so PrecedingSource and DbInfo stay null until
    /// SetDetachedContext. BuildSqlExpression then uses the detached converter, which is bound to
    /// DetachedParameters.
    /// </summary>
    protected bool IsDetached;

    /// <summary>
    /// The action whose query this processor extends. DbInfo, Provider and PdActionInfo are all
    /// derived from it.
    /// </summary>
    protected FlowDocumentItemAction PrecedingSource;

    protected PushdownActionProcessorBase(
        DataflowChainItemBase chainItem,
        PushdownContext context,
        bool isDetached = false
    )
    {
        ChainItem = chainItem;
        Context = context;

        IsDetached = isDetached;

        if (!isDetached)
        {
            // With no incoming set processor, the source is the first preceding set processor of
            // the following set processor. Otherwise it comes from the preceding set, which may be
            // absent and leave PrecedingSource null.
            PrecedingSource = chainItem.IsSingleProcessorWithNoIncomingSetProcessor
                ? chainItem.FollowingSetProcessor.PrecedingSetProcessors[0].Action
                : chainItem.PrecedingSetForSingleProc?.Action;
        }

        // Null whenever no preceding source was resolved, and in that case Provider is null too.
        DbInfo = PrecedingSource?.GetDbInfo();
    }

    /// <summary>
    /// Input fields keyed as ChainItemName.FieldName. SetDetachedParameters refills them, and only
    /// the detached converter reads them.
    /// </summary>
    protected PushdownElementDictionary DetachedParameters = new PushdownElementDictionary();

    public List<string> Messages { get; } = new List<string>();
    public abstract bool CanPushdown { get; }
    protected virtual bool NeedsMutableQuery => true;

    protected FlowDocument Document => ChainItem.DocumentContext.Document;

    protected IDbProvider Provider => DbInfo?.GetProvider();

    /// <summary>
    /// Requires PrecedingSource to be resolved, since it is dereferenced without a null check.
    /// </summary>
    protected PushdownActionInfo PdActionInfo => PrecedingSource.GetPushdownInfo();

    /// <summary>
    /// Rebinds the processor to the chain item, context and source carried by the settings, and
    /// refreshes DbInfo from that source.
    /// </summary>
    public void SetDetachedContext(ExpressionToSqlConverterSettings settings)
    {
        PrecedingSource = settings.PrecedingSource;
        ChainItem = settings.ChainItem;

        Context = settings.Context;
        PrecedingSource = settings.PrecedingSource;
        DbInfo = PrecedingSource?.GetDbInfo();

        // Parameters are refilled only when the action's data has a layout; otherwise whatever
        // DetachedParameters already holds is kept.
        if ((ChainItem.Action.ItemData as DataflowItemDataWithLayout)?.Layout is { } layout)
        {
            SetDetachedParameters(settings.DetachedParameters, layout);
        }
    }

    /// <summary>
    /// Pairs args with the layout's input fields by position, in layout order. For chain item X
    /// with inputs A and B, args[0] becomes X.A and args[1] becomes X.B. Fewer args than input
    /// fields makes the indexing throw, and extra args are ignored.
    /// </summary>
    internal void SetDetachedParameters(
        SqlExpression[] args,
        BaseLayout layout
    )
    {
        // Cleared first so parameters from an earlier detached call do not linger.
        DetachedParameters.Clear();

        var argIndex = 0;
        foreach (var field in layout.Fields.Cast<BaseField>().Where(item => item.IsInput))
        {
            var key = ChainItem.Name + "." + field.Name;
            var pdElement = new PushdownElement
            {
                Key = key, ColumnName = field.Name, Path = key, Expression = args[argIndex++], MetaElement = field
            };

            DetachedParameters.Add(pdElement);
        }
    }

    protected void RemoveAction(string actionName)
    {
        var action = Document.Actions[actionName];
        // Staging-table actions stay in the document; every other action is removed by name.
        if (action.ItemData is DataflowItemDataStagingTable)
        {
            return;
        }

        Document.RemoveAction(actionName);
    }

    public bool RunPushdown()
    {
        return Pushdown();
    }

    protected abstract bool Pushdown();

    /// <summary>
    /// Picks the converter by mode. Detached mode resolves references against DetachedParameters;
    /// otherwise the pushdown converter may emit column aliases. mustReturnBoolean is passed to
    /// both.
    /// </summary>
    protected SqlExpression BuildSqlExpression(
        ExpressionToSqlConverterSettings settings,
        string expression,
        bool useColumnAliases = false,
        bool mustReturnBoolean = false
    )
    {
        var converter = IsDetached
            ? new ExpressionToSqlConverterDetached(settings, DetachedParameters, mustReturnBoolean)
            : new ExpressionToSqlConverterPushdown(
                settings,
                useColumnAliases,
                mustReturnBoolean
            );

        return converter.Build(expression);
    }

    /// <summary>
    /// Validates against the preceding source's database info. Returns the validator's error, or
    /// null when the expression can be pushed down.
    /// </summary>
    protected ErrorInfo GetExpressionPushdownError(string expression, NetInterpreter interpreter)
    {
        var validator = new ExpressionToSqlValidator(PrecedingSource.GetDbInfo(), interpreter);

        var isValid = validator.CanPushdown(expression);
        if (!isValid)
        {
            return validator.ErrorInfo;
        }

        return null;
    }

    /// <summary>
    /// Turns the pushed source into the current action. It takes the chain item's name, has names
    /// inside its item data renamed, gets its query action rebuilt from its pushdown info with this
    /// processor's DbInfo, and is written back to the document.
    /// </summary>
    protected virtual void ReplaceCurrentAction(FlowDocumentItemAction sourceAction)
    {
        var pdInfo = sourceAction.GetPushdownInfo();
        sourceAction.Name = ChainItem.Name;
        sourceAction.ItemData.Rename(pdInfo.Name, ChainItem.Name);
        pdInfo.BuildQueryAction(sourceAction, DbInfo);
        Document.Update(sourceAction);
    }

    public void TransformOutgoingMapping(IEnumerable<FlowDocumentItemMap> maps)
    {
        maps.ForEach(map =>
        {
            // Only data maps are rewritten, and start paths with any node count other than two are
            // left unchanged.
            if (map.MapLinkType == MapType.Data)
            {
                var startPath = new ObjectPath(map.Start);

                // If it's a path from a transformation, add "Output" to the path start
                // So <ActionName>.<ElementName> becomes <ActionName>.Output.<ElementName>
                if (startPath.NodeNames.Count() == 2)
                {
                    map.Start = $"{startPath.NodeNames.GetAt(0)}.Output.{startPath.NodeNames.GetAt(1)}";
                }
            }
        });
    }

    /// <summary>
    /// Writes one trace item per collected message, or nothing when Messages is empty. Warnings are
    /// prefixed with the could-not-be-pushed-down text, and any other severity gets the plain
    /// action prefix.
    /// </summary>
    internal void AddMessages(TraceSeverity severity = TraceSeverity.Warning)
    {
        foreach (var message in Messages)
        {
            var txt = severity == TraceSeverity.Warning
                ? string.Format(Localizable.Strings.ActionP0CouldNotBePushedDown, ChainItem.Name)
                : string.Format(Localizable.Strings.ActionP0, ChainItem.Name);

            var msg = message;
            var item = new TraceItem()
            {
                Message = $"{txt} {msg}",
                Severity = severity,
                ActionName = ChainItem.Name,
                TraceEvent = TraceEvent.Custom
            };

            Context.TraceWriter.Write(item);
        }
    }

    /// <summary>
    /// Info-level trace naming the action; it is independent of Messages.
    /// </summary>
    internal void AddSuccessTrace()
    {
        var actionPushedDownSuccessfully = string.Format(Localizable.Messages.ActionP0PushedDownSuccessfully.Text,
                ChainItem.Name);
        var item = new TraceItem()
        {
            Message = actionPushedDownSuccessfully,
            Severity = TraceSeverity.Info,
            ActionName = ChainItem.Name,
            TraceEvent = TraceEvent.Custom
        };

        Context.TraceWriter.Write(item);
    }

    /// <summary>
    /// Converts fields in the order CalculationSequenceBuilder returns for the name-to-expression
    /// map, not in layout order. Results and failures accumulate in settings.Expressions and
    /// settings.Messages. The returned dictionary is that same settings.Expressions instance.
    /// </summary>
    protected Dictionary<string, ConvertedExpression> BuildSqlExpressions(
        ExpressionToSqlConverterSettings settings,
        bool useColumnAliases = false
    )
    {
        var sequenceBuilder = new CalculationSequenceBuilder(settings.Layout, settings.Interpreter, true);

        var expressions = settings.Layout.Fields
            .Cast<BaseField>()
            .Where(item => !string.IsNullOrWhiteSpace(item.Expression))
            .ToDictionary(item => item.Name, item => item.Expression);
        var sequence = sequenceBuilder.GetCalculationSequence(expressions);

        // The sequence yields field names, so each is looked up in the layout again and blank
        // expressions are filtered once more.
        foreach (var field in sequence
                     .Select(item => settings.Layout.Fields[item, true])
                     .Where(item => !string.IsNullOrWhiteSpace(item.Expression)))
        {
            BuildSqlExpression(settings, field, useColumnAliases);
        }

        return settings.Expressions;
    }

    /// <summary>
    /// Any exception is caught and recorded in settings.Messages with the field name and
    /// expression. Later fields still get converted, and the failed field gets no entry in
    /// settings.Expressions.
    /// </summary>
    private void BuildSqlExpression(
        ExpressionToSqlConverterSettings settings,
        BaseField field,
        bool useColumnAliases
    )
    {
        try
        {
            var convertedSql = BuildSqlExpression(
                settings,
                field.Expression,
                useColumnAliases,
                false
            );
            SqlExpression booleanExpr = null;

            // When the provider cannot select booleans, a second form is built that turns the
            // condition into 1 or 0 through the provider's IF construct. The unwrapped SQL is
            // stored alongside it.
            if (field.DataType == DataType.Boolean && !Provider.PushdownInfo.AllowsBooleanInSelect)
            {
                booleanExpr = Provider.PushdownInfo.BuildIf(DbInfo, convertedSql, new SqlConstant(1, DataType.Integer), new SqlConstant(0, DataType.Integer));
            }

            settings.Expressions[field.Name] = new ConvertedExpression(field, field.Expression, convertedSql, booleanExpr);
        }
        catch (Exception ex)
        {
            var msg = $"{ex.Message} Field: {field.Name}. Expression: {field.Expression}";
            settings.Messages.Add(msg);
        }
    }

    protected NetInterpreter CreateInterpreter()
    {
        var context = new DesignerContext
        {
            DocumentContext = new FlowDocumentContext(Document, nameof(PushdownActionProcessorBase) + ".CreateInterpreter"),
            Action = ChainItem.Action
        };
        return ChainItem.Action.CreateInterpreter(context);
    }

    protected bool RerouteMaps(FlowDocumentItemAction pushedSource, BaseLayout layout)
    {
        var settings = CreateSetting(pushedSource, layout);
        return RerouteMaps(pushedSource, layout, settings);
    }

    /// <summary>
    /// First adds an element for each converted expression. Then it reroutes outgoing maps for
    /// fields that have no expression and no conversion, i.e. plain pass-through columns. If any
    /// conversion failed, it returns false before rerouting anything.
    /// </summary>
    protected bool RerouteMaps(
        FlowDocumentItemAction pushedSource,
        BaseLayout layout,
        ExpressionToSqlConverterSettings settings
    )
    {
        var pdInfo = pushedSource.GetPushdownInfo();

        var processed = RerouteElementExpressions(pdInfo, layout, settings);
        if (!processed)
            return false;

        var newOutgoingMaps = from field in layout.Fields.Cast<BaseField>()
            where
                string.IsNullOrWhiteSpace(field.Expression)
                && !settings.Expressions.ContainsKey(field.Name)
            select ChainItem.Name + "." + field.Name;

        foreach (var item in newOutgoingMaps)
        {
            Context.RerouteOutgoingMapForPath(item);
        }

        return true;
    }

    /// <summary>
    /// Only the first conversion message is copied into Messages, whereas CanPushdownExpressions
    /// copies all of them. Each converted field is added under ChainItemName.FieldName.
    /// </summary>
    protected bool RerouteElementExpressions(
        PushdownActionInfo pdInfo,
        BaseLayout layout,
        ExpressionToSqlConverterSettings settings
    )
    {
        var expressions = BuildSqlExpressions(settings);
        if (settings.Messages.Count > 0)
        {
            Messages.Add(settings.Messages[0]);
            return false;
        }

        if (expressions == null)
            return false;

        foreach (var expression in expressions)
        {
            var field = layout.Fields[expression.Key, true];
            var key = ChainItem.Name + "." + field.Name;

            pdInfo.AddElementAndRerouteMaps(key, field, expression.Value.OriginalSql, true);
        }

        return true;
    }

    /// <summary>
    /// Builds a fresh settings object and interpreter on every call, bound to the pushed source
    /// rather than PrecedingSource, so no results from an earlier check are reused.
    /// </summary>
    protected ExpressionToSqlConverterSettings CreateSetting(
        FlowDocumentItemAction pushedSource,
        BaseLayout layout
    )
    {
        return new ExpressionToSqlConverterSettings
        {
            Context = Context,
            PdInfo = pushedSource.GetPushdownInfo(),
            Layout = layout,
            NamePrefix = ChainItem.Name,
            PrecedingSource = pushedSource,
            Interpreter = CreateInterpreter(),
            ChainItem = ChainItem
        };
    }

    protected bool CanPushdownExpressions(FlowDocumentItemAction pushedSource, BaseLayout layout)
    {
        var settings = CreateSetting(pushedSource, layout);

        return CanPushdownExpressions(settings);
    }

    /// <summary>
    /// Runs the full conversion just to collect errors. If the same settings are later passed to
    /// RerouteMaps, the expressions are converted again there.
    /// </summary>
    protected bool CanPushdownExpressions(ExpressionToSqlConverterSettings settings)
    {
        BuildSqlExpressions(settings);
        if (settings.Messages.Count > 0)
        {
            Messages.AddRange(settings.Messages);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Outgoing start paths are rewritten only when the source is a transformation.
    /// </summary>
    protected virtual void TranformOutgoingMaps(bool isTransformation)
    {
        if (!isTransformation)
            return;

        var maps = Document.Maps.GetAllOutgoingForAction(ChainItem.Name);
        TransformOutgoingMapping(maps);
    }

    /// <summary>
    /// For example, ("Agg", "Total", true) gives Agg.Output.Total and false gives Agg.Total.
    /// </summary>
    protected string GetPath(string actionName, string elementName, bool isTransformation)
    {
        var path = isTransformation
            ? $"{actionName}.Output.{elementName}"
            : $"{actionName}.{elementName}";

        return path;
    }

    /// <summary>
    /// Deep copies made through XML serialization, so callers can edit and re-add them without
    /// touching the document's own map objects.
    /// </summary>
    protected IEnumerable<FlowDocumentItemMap> GetIncomingMapsClone(string actionName)
    {
        var maps = new List<FlowDocumentItemMap>();

        Document.Maps.GetAllIncomingForAction(actionName).ForEach(
            map =>
            {
                maps.Add(map.CloneWithXmlSerialization());
            });

        return maps;
    }
}
