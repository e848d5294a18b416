/*
 * Defines a READ command that takes records from a table over a named database connection, plus
 * AtlTableInfo, which holds the table name and optional schema. Verification first runs the
 * connection checks from AtlReadWithConnection and checks the table only after those pass, and
 * BuildInfo hands the base class a deferred lookup of the table's layout through the shared source
 * meta provider. The same schema and name pair drives the script code, the header and detail text
 * and the readable sentence; the script code and ToString each have an embedded form that leaves
 * out the READ wording and the destination.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using LangTextRange = Selmerel.RulesEngine.EditorTextRange;

namespace Selmerel.Parsers.Atl;

public class AtlReadFromTable : AtlReadWithConnection
{
    public AtlReadFromTable(AeIdentifier connection, AtlTableInfo table) : base(connection)
    {
        Table = table;
    }

    public override string CommandName => Localizable.Commands.AtlReadConnection.MenuItemText;

    public AtlTableInfo Table { get; }

    public override void Accept(AtlVisitor visitor)
    {
        // The table is visited first and ReadFromTable comes last, so visitors get the TableInfo
        // call before the base parts and the table read itself.
        Table.Accept(visitor);
        base.Accept(visitor);
        visitor.ReadFromTable(this);
    }

    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        string connectionName = Connection.Token;
        TableInfo tableInfo = new TableInfo(Table.Name.Token, Table.Schema?.Token);
        // The lookup runs inside the base BuildInfo only after the connection is confirmed as a
        // database connection; any exception it throws there becomes an error on the connection.
        return BuildInfo(script, previousCommand,
            () => script.SharedItemsProvider.AtlSourceMetaProvider.GetDbTableMetaByRelativePath(connectionName,tableInfo));
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        TableInfo tableInfo = new TableInfo(Table.Name.Token, Table.Schema?.Token);

        // Errors are counted before and after the connection checks; the table check runs only if
        // those added none, so a missing or invalid connection does not also report a missing
        // table.
        int initialErrorCount = script.Messages.ErrorCount;

        base.OnVerify(script, previousCommand);

        if (script.Messages.ErrorCount == initialErrorCount)
        {
            script.VerifyTableExists(Connection, tableInfo, Table.TextRange);
        }
    }

    protected override void OnGenerateCode(StringBuilder builder)
    {
        string schema = string.Empty;
        // A schema is emitted only when its text is non-empty: schema dbo with table Orders gives
        // TABLE [dbo].[Orders], while no schema gives TABLE [Orders].
        if (!string.IsNullOrEmpty(Table.Schema?.ExpressionText))
        {
            schema = $"[{Table.Schema.Token}].";
        }

        string tableCode = $"{Tab}CONNECTION [{Connection.Token}]{Tab}TABLE {schema}[{Table.Name.Token}]";

        // Embedded use writes just the connection and table clauses, without READ, destination or
        // terminator.
        if (IsEmbedded)
        {
            builder.Append(tableCode);
            return;
        }

        builder.Append($"READ");

        builder.Append($"{tableCode}");

        AppendOptionalDestinationDataset(builder, DestinationDataset);

        builder.Append(";\n");
    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        string connectionSnippet = GetConnectionSnippet();
        if (string.IsNullOrEmpty(connectionSnippet))
            return;
        
        builder.Append($"{Commands.READ.ToTitleCase()} {connectionSnippet}");
    }

    protected override void OnGenerateDetailText(StringBuilder builder)
    {
        // Starts with the header text, which stays empty when GetConnectionSnippet returns
        // nothing, and then names the connection.
        OnGenerateHeaderCode(builder);
        var connection = Phrases.CONNECTION.ToLower();
              
        builder.Append($"{Phrases.FROM.ToLower().SurroundWith(" ")}{connection} {Connection.Token.SurroundWith()}");
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        // Text for the embedded form starts with this prefix; the non-embedded form starts with
        // the READ sentence instead.
        if (IsEmbedded)
            builder.Append($"{Commands.RETURN.ToTitleCase()} {Words.RECORDS.ToTitleCase()} ");

        string schema = string.Empty;
        if (!string.IsNullOrEmpty(Table.Schema?.ExpressionText))
        {
            schema = Table.Schema.Token.SurroundWith() + ".";
        }

        string connectionName = Phrases.CONNECTION.ToLower() + ",";
        string connectionText = Connection.Token.SurroundWith().SurroundWith("\"").SurroundWith(" ");
        string tableWord = Phrases.TABLE.ToLower();
        string tableText = Table.Name.Token.SurroundWith();
        string tableName = (schema + tableText).SurroundWith("\"");

        var content = $"{connectionName}{connectionText}{tableWord} {tableName}";
        if (IsEmbedded)
        {
            builder.Append(content);
            return builder.ToString();
        }

        var read = Commands.READ.ToTitleCase();
        builder.Append($"{read}{Phrases.THE.ToLower().SurroundWith(" ")}{content}");

        AppendOptionalDestinationDataset(builder, DestinationDataset, true);

        builder.Append(".");

        return builder.ToString();
    }
}

public class AtlTableInfo : AtlBase
{
    public AtlTableInfo(AeIdentifier name, AeIdentifier schema = null)
    {
        Name = name;
        Schema = schema;
        // With a schema the range spans from the schema to the name, covering the whole qualified
        // reference.
        TextRange = schema == null ? name.TextRange : LangTextRange.CreateRange(schema.TextRange, name.TextRange);
    }

    public AeIdentifier Name { get; }

    public AeIdentifier Schema { get; }

    public override void Accept(AtlVisitor visitor)
    {
        visitor.TableInfo(this);
    }
}
