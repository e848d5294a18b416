/*
 * Builds a textual filter expression from query string values. The constructor visits every
 * configured field: each one is deep-copied and skipped unless the configuration maps it to an
 * indirect name. A mapped field is renamed for the expression, and its query values under that
 * name are queued and turned into one bracketed group. Groups are joined with " & ".
 */
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class QueryStringFilterExpressionParser : QueryStringExpressionParserBase
{
    private const string And = " & ";
    private const string Or = " | ";
    private const string StartExpression = "(";
    private const string EndExpresison = ")";
    protected ParsedParameterQueue ExpressionsQueue;
    public StringBuilder ExpressionText;

    public QueryStringFilterExpressionParser(ExpressionBuilderConfiguration config) : base(config)
    {
        ExpressionsQueue = new ParsedParameterQueue();
        ExpressionText = new StringBuilder();

        // Must be set before Visit, because BuildExpression overrides that run during the visit,
        // such as the SQL builder's, read it.
        DbInfo = config.Info.DbInfo;

        Visit();
    }

    protected DatabaseInfo DbInfo { get; }

    protected override void Peek(ExpressionParamInfo field)
    {
        // Copying keeps the Name and IndirectMapName changes below off the configured field.
        var clonedParam = ObjectCopier.DeepCopy(field);

        var indirectMapName = Config.GetIndirectMapName(clonedParam.Name);

        if (string.IsNullOrWhiteSpace(indirectMapName)) return;

        clonedParam.IndirectMapName = indirectMapName;
        clonedParam.Name = GetFieldName(clonedParam);

        Parse(clonedParam);
    }

    protected override void Parse(ExpressionParamInfo field)
    {
        if (Data.TryGetValue(field?.IndirectMapName, out var pairs))
        {
            ExpressionsQueue.Enqueue(field, pairs);
            BuildExpression();
        }
    }

    protected override void BuildExpression()
    {
        // Separates this field's group from any group already written.
        if (ExpressionText.Length != 0) ExpressionText.Append(And);

        BuildConditionalExpression();
    }

    /// <summary>
    /// Within a group, an entry is joined with " | " when its operator matches the previous one and
    /// with " &amp; " otherwise, and a neq entry is always joined with " &amp; "; e.g., eq, eq, neq
    /// gives "(a | b &amp; c)". Entries with blank text are skipped and leave the previous operator
    /// unchanged.
    /// </summary>
    private void BuildConditionalExpression()
    {
        var isFirstFieldEntry = true;
        string prevOperator = string.Empty;

        while (ExpressionsQueue.Count != 0)
        {
            var parsedParameter = ExpressionsQueue.Dequeue();
            var expressionText = parsedParameter?.GetExpressionText();

            if (!string.IsNullOrWhiteSpace(expressionText))
            {
                if (isFirstFieldEntry)
                {
                    ExpressionText.Append(StartExpression);
                    isFirstFieldEntry = false;
                }

                else AddLogicalOperator(prevOperator, parsedParameter);

                prevOperator = parsedParameter?.Operator;
                ExpressionText.Append(expressionText);
            }
        }

        // The closing bracket is appended only when an opening one was; an all-blank group adds
        // nothing and drops the joining " & " appended for it.
        if (!isFirstFieldEntry) ExpressionText.Append(EndExpresison);
        else if (ExpressionText.ToString().EndsWith(And)) ExpressionText.Length -= And.Length;
    }

    private void AddLogicalOperator(string previousOperator, FilterParsedParameterInfo expressionInfo)
    {
        // Checked before the operator comparison, so two neq entries in a row are still joined
        // with " & ".
        if (expressionInfo.Operator == RestFilterOperator.neq.GetDescription()) ExpressionText.Append(And);

        else
        {
            var logicalOp = GetLogicalOperator(expressionInfo?.Operator, previousOperator);
            ExpressionText.Append(logicalOp);
        }
    }

    private string GetLogicalOperator(string currentOperator, string prevOperator)
    => currentOperator == prevOperator ? Or : And;
}
