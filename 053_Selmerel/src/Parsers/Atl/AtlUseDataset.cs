/*
 * Command that switches the current dataset to one named earlier in the script. BuildInfo looks
 * the name up in the previous command's named datasets and continues the chain with a copy of that
 * entry. OnVerify checks that the name is not a variable and that the dataset exists.
 */
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlUseDataset : AtlCommand
{
    public override string CommandName => Localizable.Commands.AtlUseDataset.MenuItemText;

    public AtlUseDataset(AeIdentifier dataset)
    {
        Dataset = dataset;
    }

    public AeIdentifier Dataset { get; set; }

    public override void Accept(AtlVisitor visitor)
    {
        visitor.UseDataset(this);
    }

    public override bool ChangesMeta => true;

    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        previousCommand.NamedDatasets.TryGet(Dataset.Token, out var info);

        // A new info with the same name and meta is passed on, so it carries no Previous link.
        return new AtlCommandInfo(this, new AtlDatasetInfo(info.Name, info.Meta), previousCommand);
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        script.VerifyElementIsNotAVariable(Dataset, previousCommand);
        script.VerifyDatasetExists(Dataset, previousCommand);
    }

    protected override void OnGenerateCode(StringBuilder builder)
    {
        builder.Append("USE DATASET ");
        // Generated text has the form USE DATASET [Name];
        builder.Append($"[{Dataset.Token}]");
        builder.Append(";\n");
    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        builder.Append("Read dataset");
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        string dataset = Dataset.Token.ToLower().SurroundWith();

        // Builds the summary from the READ, Existing and DATASET words plus the lowercased name,
        // as shaped by the case and SurroundWith helpers.
        builder.Append(
            $"{"READ".ToTitleCase()} {"Existing".ToLower()}{"DATASET".ToLower().SurroundWith(" ")}{dataset}");
        builder.Append(".");

        return builder.ToString();
    }
}
