/*
 * Builds snippets for selecting columns. AtlSelectBaseSnippet only sets a generic name. The two
 * derived snippets replace that name and insert either an AtlSelectColumns or an
 * AtlSelectColumnsExcept command, each holding one empty-named placeholder column.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    public class AtlSelectBaseSnippet : AtlTransformationSnippet
    {
        public AtlSelectBaseSnippet()
        {
            SnippetName = Localizable.Commands.AtlSelectFields;
        }
    }

    /// <summary>
    /// A snippet for writing <c>AtlSelect</c>.
    /// </summary>
    public class AtlSelectSnippet : AtlSelectBaseSnippet
    {
        public AtlSelectSnippet()
        {
            SnippetName = Localizable.Commands.AtlSelectSubset;
            SnippetCommand = new AtlSelectColumns(new[] { AddColumn(string.Empty) });
        }
    }

    public class AtlExceptSubsetSnippet : AtlSelectBaseSnippet
    {
        public AtlExceptSubsetSnippet()
        {
            SnippetName = Localizable.Commands.AtlSelectExcept;
            SnippetCommand = new AtlSelectColumnsExcept(new[] { AddColumn(string.Empty) });
        }
    }
}
