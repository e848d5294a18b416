/*
 * READ command that loads a dataset already named earlier in the script. Verification checks that
 * the name exists, BuildInfo reuses that dataset's meta, and both the script code and the
 * description wrap the name in square braces.
 */
using System.Globalization;
using System.Text;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Localization;

namespace Selmerel.Parsers.Atl;

public class AtlReadFromDataset : AtlRead
{
    public AtlReadFromDataset(AeIdentifier dataset)
    {
        Dataset = dataset;
    }

    public AeIdentifier Dataset { get; }

    public override string CommandName => Localizable.Commands.AtlReadDataset.MenuItemText;

    public override void Accept(AtlVisitor visitor)
    {
        visitor.ReadFromDataset(this);
    }

    /// <summary>
    /// Uses the meta stored under Dataset.Token in the previous command's named datasets and chains
    /// the new info onto previousCommand.
    /// </summary>
    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        var meta = previousCommand.NamedDatasets[Dataset.Token];
        return new AtlCommandInfo(this, meta, previousCommand);
    }

    /// <summary>
    /// An embedded read writes only the indented DATASET clause, with no READ keyword, destination
    /// or terminator. A standalone read writes READ DATASET [name], the optional destination and
    /// ";\n".
    /// </summary>
    protected override void OnGenerateCode(StringBuilder builder)
    {
        var text = $"DATASET [{Dataset.Token}]";
        if (IsEmbedded)
        {
            builder.Append($"{Indent}{text}");
            return;
        }
        builder.Append($"{Read} {text}");
        AppendOptionalDestinationDataset(builder, DestinationDataset);
        builder.Append(";\n");
    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        var connectionSnippet = GetConnectionSnippet();

        if (string.IsNullOrEmpty(connectionSnippet))
        {
            return;
        }

        builder.Append($"Read{Space}{connectionSnippet}");
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        script.VerifyDatasetExists(Dataset, previousCommand);
    }

    #region ToString

    /// <summary>
    /// The embedded form is just the lowercased "dataset", a comma and the quoted, bracketed name.
    /// The full form adds the title-cased read word and "the" in front, then a comma, any
    /// destination text and a final period.
    /// </summary>
    public override string ToString()
    {
        var builder = new StringBuilder();
        var commandSubject = $"{"DATASET".ToLower(CultureInfo.CurrentCulture)}, {Dataset.Token.SurroundWith(BracesEnum.Square).SurroundWith(AtlSymbols.DoubleQuote)}";
        if (IsEmbedded)
        {
            builder.Append($"{commandSubject}");
            return builder.ToString();
        }
        var read = SharedAtlResources.Read.ToTitleCase();
        builder.Append($"{read} the {commandSubject},");
        AppendOptionalDestinationDataset(builder, DestinationDataset, true);
        builder.Append(".");
        return builder.ToString();
    }
    #endregion
}
