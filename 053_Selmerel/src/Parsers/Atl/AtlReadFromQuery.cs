/*
 * READ command that runs an SQL or AQL query over a named connection. The code branches on the
 * query's concrete type throughout: an SQL query is checked for a single non-empty statement and
 * its text goes to the source meta provider as it is. Any other query is treated as AQL, and the
 * SQL generated from it is sent instead.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Localization;

namespace Selmerel.Parsers.Atl;

public class AtlReadFromQuery : AtlReadWithConnection, ISupportsCommandParameters
{
    public AtlReadFromQuery(AeIdentifier connection, AtlSqlQuery query) : base(connection)
    {
        Query = query;
        Parameters = new AtlSourceActionParameters();
    }

    public AtlReadFromQuery(AeIdentifier connection, AtlQuery query) : base(connection)
    {
        Query = query;
        Parameters = new AtlSourceActionParameters();
    }

    /// <summary>
    /// Any query that is not an AtlSqlQuery gets the AQL menu text.
    /// </summary>
    public override string CommandName => Query is AtlSqlQuery
        ? Localizable.Commands.AtlReadFromSqlQuery.MenuItemText
        : Localizable.Commands.AtlReadFromAqlQuery.MenuItemText;

    public AtlQuery Query { get; }

    public AtlSourceActionParameters Parameters { get; }
	
    /// <summary>
    /// Visits the query first, then the base connection part, then this command.
    /// </summary>
    public override void Accept(AtlVisitor visitor)
    {
        Query.Accept(visitor);
        base.Accept(visitor);
        visitor.ReadFromQuery(this);
    }

    /// <summary>
    /// Writes READ (nothing when embedded), the connection, the uppercased query-type description
    /// and then the query: SQL text in double quotes or AQL text without quotes. A localized
    /// $&lt;...&gt;$ placeholder stands in when the statement or the AQL query is null, and the
    /// destination and ";\n" follow only for standalone reads.
    /// </summary>
    protected override void OnGenerateCode(StringBuilder builder)
    {
        builder.Append(IsEmbedded ? "" : Read);
        builder.Append($"{Indent}{AtlKeyword.Connection} [{Connection.Token}]");
        builder.Append($"{Indent}{Query.QueryType.GetDescription().ToUpper()}");

        switch (Query)
        {
            case AtlSqlQuery sql:
                builder.Append(sql.SqlStatement == null ? " \"$<" + Localizable.Strings.StringLiteralSqlQuery + ">$\"" : " \"" + Query.GetGeneratedQueryString() + "\"");
                break;
            case AtlAqlQuery aql:
                builder.Append(aql.Query == null ? " $<" + Localizable.Strings.AqlQuery + ">$" : " " + Query.GetGeneratedQueryString());
                break;
        }

        if (!IsEmbedded)
        {
            AppendOptionalDestinationDataset(builder, DestinationDataset);
            builder.Append(";\n");
        }
    }



    /// <summary>
    /// Every non-SQL query is cast to AtlAqlQuery, so any other AtlQuery subtype throws here.
    /// </summary>
    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        return Query switch
        {
            AtlSqlQuery sql => BuildSqlInfo(script, previousCommand, sql),
            _ => BuildAqlInfo(script, previousCommand, (AtlAqlQuery)Query)
        };
    }

    /// <summary>
    /// The connection name is read before the lambda, so the deferred meta lookup uses the value
    /// current when the info is built.
    /// </summary>
    private AtlCommandInfo BuildSqlInfo(AtlScript script, AtlCommandInfo previousCommand, AtlSqlQuery sql)
    {
        string connectionName = Connection.Token;
        return BuildInfo(script, previousCommand, () => script.SharedItemsProvider.AtlSourceMetaProvider
            .GetSqlQueryMetaByRelativePath(connectionName, sql.GetSqlStatement()));
    }

    /// <summary>
    /// The same lookup for AQL, except that the provider receives the SQL produced by the AQL code
    /// generator.
    /// </summary>
    private AtlCommandInfo BuildAqlInfo(AtlScript script, AtlCommandInfo previousCommand, AtlAqlQuery aql)
    {
        string connectionName = Connection.Token;
        return BuildInfo(script, previousCommand, () => script.SharedItemsProvider.AtlSourceMetaProvider
            .GetAqlQueryMetaByRelativePath(connectionName, aql.GetSqlStatement()));
    }

    /// <summary>
    /// Base verification runs first, then the check for the query kind.
    /// </summary>
    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        base.OnVerify(script, previousCommand);

        switch (Query)
        {
            case AtlSqlQuery sqlQuery:
                OnVerifySql(script, sqlQuery, previousCommand);
                break;
            default:
                OnVerifyAql(script);
                break;
        }
    }



    /// <summary>
    /// Reports a missing statement when SqlStatement is null or is a constant with a blank value;
    /// other kinds of expression pass this check. After that return SqlStatement is non-null, which
    /// the single-statement error below relies on.
    /// </summary>
    private void OnVerifySql(AtlScript script, AtlSqlQuery sqlQuery, AtlCommandInfo previousCommand)
    {
        int errorCount = script.Messages.ErrorCount;

        if (sqlQuery.SqlStatement == null || sqlQuery.SqlStatement.Expression is AeConstant { Value: var value } && string.IsNullOrWhiteSpace(value.ToString()))
        {
            script.AddError(sqlQuery.SqlStatement?.Expression.TextRange ?? EditorTextRange.Empty, Localizable.Messages.SqlQueryNotFound.Text);
            return;
        }

        if (script.Messages.ErrorCount > errorCount)
        {
            /*probably a sql syntax error, do not validate further*/
            return;
        }

        if (!sqlQuery.IsExactlyOneSqlStatement())
        {
            script.AddError(sqlQuery.SqlStatement.Expression.TextRange, Localizable.Messages.SingleSqlSupported.Text);
        }
    }

    /// <summary>
    /// An AQL query is rejected when its generated SQL is blank, and the error covers the whole
    /// command's range.
    /// </summary>
    private void OnVerifyAql(AtlScript script)
    {
        if(string.IsNullOrWhiteSpace(Query.GetSqlStatement()))
        {
            script.AddError(this.TextRange, Localizable.Messages.AqlQueryNotFound.Text);
        }
    }


    /// <summary>
    /// Joins the title-cased read word, the lowercased From, the uppercased query type, the
    /// Connection keyword and the bracketed connection name. The destination clause uses the
    /// lowercased Into and is left out when the command is embedded or has no destination.
    /// </summary>
    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append(
            $"{SharedAtlResources.Read.ToTitleCase()}{AtlKeyword.From.ToLower().SurroundWith(Space)}{Query.QueryType.GetDescription().ToUpper()}");

        builder.Append(
            $"{AtlKeyword.Connection.SurroundWith(Space)}{Connection.Token.SurroundWith(BracesEnum.Square)}");


        if (IsEmbedded)
        {
            return builder.ToString();
        }

        if (DestinationDataset != null)
        {
            builder.Append(
                $"{AtlKeyword.Into.ToLower().SurroundWith(Space)}{DestinationDataset.Token.SurroundWith(BracesEnum.Square)}");
        }

        return builder.ToString();
    }
}
