using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

/// <summary>
/// Turns a SQL lookup into a join against its statement, wrapped as a derived table on the
/// source's database; each lookup condition becomes a join key.
/// </summary>
[PushdownProcessor("SQLLookup2")]
internal class PushdownProcessorSqlLookup2 : PushdownSingleProcessorBase
{
    private readonly DataflowItemDataSqlStatementMap2 Lookup;

    public PushdownProcessorSqlLookup2(DataflowChainItemBase chainItem,
        PushdownContext context, bool isDetached) : base(chainItem, context, isDetached)
    {
        Lookup = (DataflowItemDataSqlStatementMap2)chainItem.Action.ItemData;
    }

    public override bool CanPushdown
    {
        get
        {
            // A parameterized statement is resolved per row, so it cannot become one derived table.
            if (Lookup.IsParametered)
            {
                Messages.Add(string.Format(Localization.Localizable.Messages.PushdownOfP0IsNotSupported.Text, ChainItem.Name));
                return false;
            }

            if (!CommonPushdownMethods.IsDatabaseInstanceSame(PrecedingSource, ChainItem.Action))
            {
                Messages.Add(Localization.Localizable.Messages.DatabaseConnectionForSourceAndLookupIsDifferent.Text);
                return false;
            }

            // Returning all matches would turn one source row into several.
            if (Lookup.MultipleMatchesFoundOption == MultipleRecordsFoundOption.ReturnAll)
            {
                Messages.Add(string.Format(
                    Localization.Localizable.Messages.CannotPushdownTableLookupP0_OnlyLookupsWithOptionReturnAll.Text,
                    ChainItem.Name));
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Each detached call gets its own alias, so repeated calls join the statement several times.
    /// </summary>
    private string TableAlias => IsDetached ? Lookup.Name + PushdownCallCount : Lookup.Name;

    protected override bool Pushdown()
    {
        if (!base.Pushdown()) return false;

        PdActionInfo.CurrentQuery.AddJoin(BuildLookupJoin(name => PdActionInfo.GetStartExpression(ChainItem.Name + "." + name)));
        foreach (var field in Lookup.LookupFields.Cast<DbLayoutField>())
        {
            PdActionInfo.AddElementAndRerouteMaps(TableAlias + "." + field.Name, field, BuildSqlExpression(field), false);
        }

        RemoveAction(ChainItem.Name);
        return true;
    }

    /// <summary>
    /// args line up with the input fields by position, as in the runtime detached call, and the
    /// Return field is the result.
    /// </summary>
    protected override SqlExpression PushdownDetached(SqlExpression[] args)
    {
        var inputFields = Lookup.InputFields.Select(field => field.Name).ToList();
        PdActionInfo.CurrentQuery.AddJoin(BuildLookupJoin(name => args[inputFields.IndexOf(name)]));

        var returnField = Lookup.Layout.Fields.Cast<DbLayoutField>().First(field => field.FieldRoles.HasFlag(FieldRoles.Return));
        return PdActionInfo.CreateAndAddPushdownElement(TableAlias + "." + returnField.Name, returnField, BuildSqlExpression(returnField)).Expression;
    }

    /// <summary>
    /// The join is inner, so source rows with no match are dropped. Each key keeps the runtime
    /// form "column operator input".
    /// </summary>
    private SqlJoinBase BuildLookupJoin(System.Func<string, SqlExpression> inputExpression)
    {
        var join = new SqlJoinEx
        {
            JoinQuery = new SqlDerivedTable(new SqlSnippet(Lookup.SqlStatement), TableAlias),
            JoinType = SqlJoinType.Inner
        };

        foreach (var condition in Lookup.LookupConditions)
        {
            var field = (DbLayoutField)Lookup.Layout.Fields[condition.DbElementName, true];
            join.JoinKeys.Add(new SqlJoinKey(new SqlColumn { TableAlias = TableAlias, Name = field.ColumnName },
                inputExpression(condition.InputElementName), condition.Operator switch
                {
                    LookupOperator.GreaterThan => SqlBinaryOperatorType.GreaterThan,
                    LookupOperator.GreaterThanEqual => SqlBinaryOperatorType.GreaterThanEqual,
                    LookupOperator.LessThan => SqlBinaryOperatorType.LessThan,
                    LookupOperator.LessThanEqual => SqlBinaryOperatorType.LessThanOrEqual,
                    LookupOperator.NotEqual => SqlBinaryOperatorType.NotEqual,
                    _ => SqlBinaryOperatorType.Equal
                }));
        }

        return join;
    }

    /// <summary>
    /// With the default option, an unmatched NULL becomes the default value through COALESCE.
    /// </summary>
    private SqlExpression BuildSqlExpression(DbLayoutField field)
    {
        SqlExpression sqlExpression = new SqlColumn { Name = field.ColumnName, TableAlias = TableAlias };
        if (Lookup.UnmappedValueOption == UnmappedValueOption.SetToDefault &&
            !string.IsNullOrWhiteSpace(Lookup.UnmappedValueDefault))
        {
            sqlExpression = Provider.PushdownInfo.BuildCoalesce(sqlExpression, new SqlConstant(Lookup.UnmappedValueDefault, field.DataType));
        }

        return sqlExpression;
    }
}
