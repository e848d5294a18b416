/*
 * Builds a snippet for splitting a column. It uses an empty-named placeholder for the source
 * column and one output placeholder column named "NewColumnName", and it sets a delimiter constant
 * as SplitString.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    public class AtlSplitFieldSnippet: AtlTransformationSnippet
    {
        public AtlSplitFieldSnippet()
        {
            SnippetName = Localizable.Commands.AtlSplitField;
            SnippetCommand = new AtlSplitColumn(AddColumn(""), 
                new AtlSelectedColumns(new AtlColumn[] { AddColumn("NewColumnName") }))
            { SplitString = AddConstant(Localizable.Strings.Delimiter) };
        }
    }
}
