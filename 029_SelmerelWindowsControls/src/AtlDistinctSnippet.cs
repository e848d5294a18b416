/*
 * Defines the distinct-dataset snippet, whose command selects one column named by the default
 * ColumnName placeholder, its only declaration.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class AtlDistinctSnippet : AtlTransformationSnippet
    {
        public AtlDistinctSnippet()
        {
            SnippetName = Localizable.Commands.AtlDistinctDataset;
            SnippetCommand = new AtlDistinct(new AtlSelectedColumns(new[] { AddColumn() }));
        }
    }
}
