/*
 * Defines the concatenate-columns snippet: two source column placeholders, ColumnName1 and
 * ColumnName2, a string-constant delimiter placeholder and a NewColumnName destination, recorded
 * as declarations in that order.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class AtlConcatenateColumnsSnippet : AtlTransformationSnippet
    {
        public AtlConcatenateColumnsSnippet()
        {
            SnippetName = Localizable.Commands.AtlConcatenateColumns;
            SnippetCommand = new AtlConcatenateColumns(
                columns: new[] { AddColumn("ColumnName1"), AddColumn("ColumnName2") },
                delimiter: AddConstant(Localizable.Strings.Delimiter),
                destinationColumn: AddColumn("NewColumnName"));
        }
    }
}
