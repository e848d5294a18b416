/*
 * Adds an expression action carrying a new string column that concatenates the listed columns,
 * with the command's delimiter between each pair. The new column goes at the end of the layout.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer;

internal class AtlConcatenateColumnsBuilder : AtlCommandFlowBuilder
{
    public AtlConcatenateColumnsBuilder(AtlCommand command) : base(command)
    {
    }

    protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
    {
        var concatenateCommand = (AtlConcatenateColumns) Command;
        var item = context.AddActionWithSameLayout(
            concatenateCommand,
            Constants.AtlFunctions.Expression,
            context.GetUniqueActionNameFromActionNameProvider(concatenateCommand),
            true);
        var layout = item.GetLayout();
        var field = layout.CreateField();
        // The name is made unique within the layout, so an existing column of the same name is not
        // overwritten.
        field.Name = layout.GetUniqueName(concatenateCommand.DestinationColumn.Name.Token);
        field.DataType = DataType.String;

        var list = concatenateCommand.Columns.Nodes.Select(item => item.Name.Token).ToList();

        // Length is the sum of the source lengths plus one delimiter between each pair. Columns of
        // lengths 10 and 5 give 15 plus the delimiter length.
        field.Length = list.Select(fieldName => layout.Fields[fieldName, true].Length).Sum()
            + System.Math.Max(list.Count - 1, 0) * (concatenateCommand.Delimiter.Value?.ToString()?.Length ?? 0);

        // The delimiter's token text, not its parsed value, is placed between column names as an
        // argument. Columns A and B become Concatenate(A,<token>,B).
        var concatParameters = string.Join("," + concatenateCommand.Delimiter.Token + ",", list);
        field.Expression = $"{Constants.AtlFunctions.Concatenate}({concatParameters})";

        layout.Fields.Insert(layout.Fields.Count, field);
        return item;
    }
}
