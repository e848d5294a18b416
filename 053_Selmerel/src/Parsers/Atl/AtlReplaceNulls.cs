/*
 * A cleansing command that replaces null values: numeric nulls with zero, string nulls with blank,
 * or both. Verification rejects a command with neither option set. The generated statement and the
 * display text list the chosen replacements, numerics first, followed by the targeted columns.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Parsers.Atl;

public class AtlReplaceNulls : AtlCleanseData
{
    public override string CommandName => Localizable.Commands.AtlReplaceNulls.MenuItemText;
    public override void Accept(AtlVisitor visitor)
    {
        visitor.ReplaceNulls(this);
        base.Accept(visitor);
    }

    public bool ReplaceNullStringsWithBlanks { get; set; }
    public bool ReplaceNullNumericsWithZeros { get; set; }

    /// <summary>
    /// After the inherited checks, at least one of the two flags must be true. Otherwise the whole
    /// command is marked invalid.
    /// </summary>
    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        base.OnVerify(script, previousCommand);
        if (ReplaceNullNumericsWithZeros is false &&
            ReplaceNullStringsWithBlanks is false)
        {
            script.AddError(TextRange, "Invalid command.");
        }
    }

    protected override void OnGenerateCode(StringBuilder builder)
    {
        var replacements = new List<string>();

        if (ReplaceNullNumericsWithZeros)
        {
            // The tab is part of each entry, so joining with ",\n" below keeps every entry
            // indented.
            replacements.Add("\tNULL NUMERICS WITH ZEROS");
        }

        if (ReplaceNullStringsWithBlanks)
        {
            replacements.Add("\tNULL STRINGS WITH BLANKS");
        }

        // Nothing is emitted when no flag is set. Verification reports that case separately.
        if (replacements.Count <= 0)
        {
            return;
        }

        builder.Append($"REPLACE");
        builder.Append($"{"\n"}{string.Join(",\n", replacements)}");

        if (Columns?.Nodes?.Count > 0)
        {
            builder.Append($"{"\n\t"}FOR {string.Join(", ", Columns.Nodes.Select(item => $"[{item.Name.Token}]"))}");
        }
        AppendOptionalDestinationDataset(builder, DestinationDataset);

        builder.Append(";\n");
    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        builder.Append($"{"REPLACE".ToTitleCase()}{"DATA".ToLower().SurroundWith(" ")}");
    }

    /// <summary>
    /// Yields, for example, "Replace null numerics with zeros and null strings with blanks for [A],
    /// [B]." or ends with "for entire dataset." when no columns are listed.
    /// </summary>
    public override string ToString()
    {
        const string THE = "THE";
        const string FOR = "FOR";
        const string REPLACE = "Replace";
        var builder = new StringBuilder();
        var replacements = new List<string>();

        if (ReplaceNullNumericsWithZeros)
        {
            replacements.Add("null numerics with zeros");
        }

        if (ReplaceNullStringsWithBlanks)
        {
            replacements.Add("null strings with blanks");
        }

        if (replacements.Count <= 0)
        {
            return string.Empty;
        }

        var command = REPLACE;
        var and = "AND";
        var forLiteral = FOR.ToLower();
        var theLiteral = THE.ToLower();

        builder.Append($"{command}{" "}");
        builder.Append($"{string.Join(and.ToLower().SurroundWith(" "), replacements)}{" "}");

        if (Columns?.Nodes?.Count > 0)
        {
            builder.Append($"{forLiteral}{" "}{string.Join(", ", Columns.Nodes
                .Select(item => $"[{item.Name.Token}]"))}");
        }
        else
        {
            builder.Append($"{forLiteral}{" "}{"Entire".ToLower()}{" "}{"DATASET".ToLower()}");
        }

        builder.Append($".");

        return builder.ToString();
    }
}
