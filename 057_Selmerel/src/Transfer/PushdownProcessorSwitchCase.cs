/*
 * Translates a switch action into one SQL CASE expression so the action can run inside the source
 * database query. Pushdown builds the CASE, stores it as the output field's expression, reroutes
 * maps to it and removes the action from the flow. PushdownDetached builds the same CASE from
 * caller-supplied argument expressions and returns it without registering it. BuildSwitchStatement
 * serves both paths and uses the preceding source that the base constructor has already resolved.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[PushdownProcessor("Switch")]
internal class PushdownProcessorSwitchCase : PushdownSingleProcessorBase
{
    private readonly BaseField OutputField;
    private readonly DataflowItemDataSwitchCase SwitchCase;

    public PushdownProcessorSwitchCase(DataflowChainItemBase chainItem,
        PushdownContext context, bool isDetached) : base(chainItem, context, isDetached)
    {
        SwitchCase = (DataflowItemDataSwitchCase)ChainItem.Action.ItemData;
        OutputField = SwitchCase.OutputField;
    }

    /// <summary>
    /// Pushdown is possible only when every expression in the switch layout can be translated
    /// against the preceding source.
    /// </summary>
    public override bool CanPushdown { get => CanPushdownExpressions(PrecedingSource, SwitchCase.Layout); }

    protected override bool Pushdown()
    {
        // The base call turns the preceding source's query into a mutable one before anything is
        // added to it.
        if (!base.Pushdown()) return false;

        var caseStatement = BuildSwitchStatement();
        if (caseStatement is null) return false;

        var settings = CreateSetting(PrecedingSource, SwitchCase.Layout);
        settings.Expressions[OutputField.Name] = new ConvertedExpression(OutputField, null, caseStatement);
        // The converted CASE now carries the field's value in the settings, so the layout field's
        // own expression is cleared.
        OutputField.Expression = null;

        if (!RerouteMaps(PrecedingSource, SwitchCase.Layout, settings)) return false;
        // The element is registered under the action name and the output field name, for example
        // "Switch1.Result", the path that maps into this action use.
        var switchPath = $"{ChainItem.Name}.{OutputField.Name}";
        CommonPushdownMethods.GetPushdownInfo(PrecedingSource)
            .AddElementAndRerouteMaps(switchPath, OutputField, caseStatement);
        RemoveAction(ChainItem.Name);
        return true;
    }

    private SqlExpression BuildSwitchStatement()
    {
        var caseStatement = new SqlCase();
        var settings = CreateSetting(PrecedingSource, SwitchCase.Layout);
        var interpreter = CreateInterpreter();
        var cases = SwitchCase.SwitchCaseItems.Select(item => SwitchCase.CreateRuntime(interpreter, item, null)).ToArray();
        var outputField = OutputField;

        // Conditions are returned exactly as translated. Outputs are wrapped in a provider
        // conversion whenever the interpreter's return type differs from the output field's type,
        // so every branch yields that type.
        SqlExpression CreateOutput(string expression, bool isOutput = true)
        {
            var sqlExpression = BuildSqlExpression(settings, expression);
            if (!isOutput) return sqlExpression;

            var returnType = settings.Interpreter.GetReturnDataType(expression);
            if (returnType != outputField.DataType)
                return Provider.PushdownInfo.Convert(sqlExpression, returnType, outputField.DataType);

            return sqlExpression;
        }

        foreach (var item in cases)
        {
            // A default item becomes the ELSE branch. If several items are marked default, the
            // last one processed wins.
            if (item.IsDefault)
            {
                caseStatement.Else = item.OutputExpression is null
                    ? new SqlConstant(item.OutputValue, outputField.DataType)
                    : CreateOutput(item.OutputExpression.ExpressionText);
                continue;
            }

            // When both are set, a case expression takes precedence over a plain case value.
            var condition = item.CaseExpression is null
                ? CreateOutput(item.CaseValue.ExpressionText, false)
                : CreateOutput(item.CaseExpression.ExpressionText, false);

            // An item without an output expression emits its literal output value, typed as the
            // output field.
            var outputItem = item.OutputExpression is null
                ? new SqlConstant(item.OutputValue, outputField.DataType)
                : CreateOutput(item.OutputExpression.ExpressionText);

            var when = new SqlWhen() { Condition = condition, Then = outputItem };

            caseStatement.Whens.Add(when);
        }

        return caseStatement;
    }

    protected override SqlExpression PushdownDetached(SqlExpression[] args)
    {
        IsDetached = true;
        SetDetachedParameters(args, SwitchCase.Layout);
        var settings  = CreateSetting(PrecedingSource, SwitchCase.Layout);
        BuildSqlExpressions(settings);

        var caseStatement = BuildSwitchStatement();

        // Only the first translation message is reported, and it aborts the detached pushdown.
        if (settings.Messages.Count > 0)
            throw new TransferException(settings.Messages[0]);

        var outputField = OutputField;
        if (outputField == null)
            throw new TransferException(Localization.Localizable.Messages.DetachedTransformationP0DoesNotHaveAnyOutputFieldDefined
                .Text, SwitchCase.Name);

        return caseStatement;
    }
}
