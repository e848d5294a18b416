/*
 * Supplies completion items listing the columns of one source dataset named in an ATL expression.
 * It finds that dataset by name among the intellisense context's dataset fields and turns each of
 * its fields into a bracketed column entry.
 */
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Functions.Atl.Date_Functions;
using Selmerel.RulesEngine.Parser_Files.Atl.AtlParser;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

namespace Selmerel.Parser;

public class AtlIntellisenseColumnDataset : AtlIntellisenseIdentifierWithContext
{
    private readonly AtlSourceDataset _columnDataset;

    public AtlIntellisenseColumnDataset(AtlSourceDataset dataset)
        : base(AtlTokenDescription.ColumnDataset)
    {
        _columnDataset = dataset;
    }

    public override IEnumerable<CompletionItem> Items
    {
        get
        {
            // With no context the list is empty; the dataset name must match the token exactly,
            // case included, and the insertion text is left empty.
            return (Context?.DatasetFields ?? Enumerable.Empty<KeyValuePair<string, IEnumerable<IMetaElement>>>())
                .Where(dataset => dataset.Key.Equals(_columnDataset.Name.Value.Token))
                .SelectMany(dataset => dataset.Value)
                .Select(item => new CompletionItem(
                        name: item.Name ?? "",
                        imageSourceProvider: new CommonImageSourceProvider(CommonImageKind.Column),
                        description: item.DataType.GetSystemType().Name.ToHtmlProvider(),
                        displayText: "[" + item.Name + "]",
                        insertionText: ""
                    ));
        }
    }
}
