/*
 * Builds editor snippets that insert a column-modify command with placeholders. The base
 * constructor creates an AtlModifyColumn around one empty-named placeholder column. Each derived
 * constructor runs after it, finds that command through a type check and fills in one more part: a
 * new header, a data type or a value expression.
 */
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// A code shortcut to <c>AtlModifyColumn</c>.
    /// </summary>
    public class AtlModifyFieldBaseSnippet : AtlTransformationSnippet
    {
        public AtlModifyFieldBaseSnippet()
        {
            SnippetName = Localizable.Commands.AtlModifyColumn;
            SnippetCommand = new AtlModifyColumn(AddColumn(string.Empty));
        }
    }
    
    public class AtlModifyFieldHeaderSnippet : AtlModifyFieldBaseSnippet
    {
        public AtlModifyFieldHeaderSnippet()
        {
            SnippetName = Localizable.Commands.AtlModifyHeader;
            // The base constructor has already set SnippetCommand, so this check matches and the
            // header placeholder goes onto the same column object.
            if (SnippetCommand is AtlModifyColumn modifyColumn)
            {
                modifyColumn.Column.Header = AddIdentifier(Localizable.Strings.NewHeader);
            }
        }
    }

    public class AtlModifyFieldTypeSnippet : AtlModifyFieldBaseSnippet
    {
        public AtlModifyFieldTypeSnippet()
        {
            SnippetName = Localizable.Commands.AtlModifyDataType;
            if (SnippetCommand is AtlModifyColumn modifyColumn)
            {
                // String is only the starting type here; the NewDataType declaration token is
                // added afterwards through the sealed override.
                modifyColumn.Column.DataType = new AtlDataType(DataType.String);
            }
            // The override is sealed, so this call from the constructor always runs this class's
            // version.
            AddCodeSnippetDeclarationsExplicit();
        }

        /// <inheritdoc/>
        public sealed override void AddCodeSnippetDeclarationsExplicit()
        {
            AddSnippetDeclarationToken(Localizable.Strings.NewDataType);
        }
    }

    public class AtlModifyFieldValueSnippet : AtlModifyFieldBaseSnippet
    {
        public AtlModifyFieldValueSnippet()
        {
            SnippetName = Localizable.Commands.AtlModifyValue;
            if (SnippetCommand is AtlModifyColumn modifyColumn)
            {
                modifyColumn.Column.Expression = AddExpression(Localizable.Strings.Expression1);
            }
        }
    }
}
