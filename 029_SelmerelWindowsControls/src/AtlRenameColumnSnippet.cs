/*
 * Builds a snippet for renaming a column from two placeholders: one for the existing column and
 * one whose name becomes the new column name.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    public class AtlRenameColumnSnippet : AtlTransformationSnippet
    {
        public AtlRenameColumnSnippet()
        {
            SnippetName = Localizable.Commands.AtlRenameColumn;
            SnippetCommand = new AtlRenameColumn(AddColumn(string.Empty));
            if(SnippetCommand is AtlRenameColumn AtlRename)
            {
                // Only the Name of this second placeholder column is kept on the command.
                AtlRename.newColumnName = AddColumn(columnName: "NewColumnName").Name;
            }
        }
    }
}
