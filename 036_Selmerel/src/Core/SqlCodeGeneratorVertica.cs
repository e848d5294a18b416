/*
 * Adapts the generic generator to Vertica: it installs the Vertica syntax modifier, writes MERGE
 * WHEN clauses with their own matched keyword, and renders column definitions as name, type and an
 * optional NOT NULL. Other statements use the base generator.
 */
namespace Selmerel.Core;

public class SqlCodeGeneratorVertica : SqlCodeGenerator
{
    public SqlCodeGeneratorVertica(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo) : base(query, provider,
        dbInfo)
    {
        SyntaxModifier = new SqlSyntaxModifierVertica(dbInfo);
    }

    protected override string GetMatchedClause(SqlWhenMatched whenMatched)
    {
        // NotFoundInTarget and Found both produce NOT MATCHED; every other FoundType produces
        // MATCHED.
        switch (whenMatched.FoundType)
        {
            case FoundType.NotFoundInTarget:
            case FoundType.Found:
                return "NOT MATCHED";
            default:
                return "MATCHED";
        }
    }

    public override void WhenMatched(SqlWhenMatched whenMatched)
    {
        var matchedClause = GetMatchedClause(whenMatched);
        Builder.AppendFormat("WHEN {0}", matchedClause);

        // An optional condition goes on its own line as AND ..., before THEN.
        if (whenMatched.Condition != null)
        {
            Builder.Append(NewLine);
            Builder.Append("AND ");
            whenMatched.Condition.Accept(this);
        }

        Builder.Append(" THEN");
        IndentLevel++;
        Builder.Append(NewLine);

        // Actions are written one after another at a raised indent, and each action adds no
        // separator of its own.
        foreach (var action in whenMatched.ActionDml)
        {
            action.CallAccept(this);
        }

        IndentLevel--;
        Builder.Append(NewLine);
    }

    protected override void AddColumn(SqlCreateColumn column)
    {
        Builder.Append(Provider.BuildColumnName(column.Name));
        Builder.Append(" ");
        column.ColumnType?.CallAccept(this);
        // A nullable column gets nothing after its type, not an explicit NULL.
        Builder.Append(column.IsNotNull ? "NOT NULL " : "");
    }
}
