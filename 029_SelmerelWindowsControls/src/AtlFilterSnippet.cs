/*
 * Defines the filter-dataset snippet; its command holds one placeholder expression as the filter,
 * which is the snippet's only declaration.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    public class AtlFilterSnippet : AtlTransformationSnippet
    {
        public AtlFilterSnippet()
        {
            SnippetName = Localizable.Commands.AtlFilterDataset;
            SnippetCommand = new AtlFilter
            {
                FilterExpression = AddExpression(Localizable.Strings.Expression)
            };
        }
    }
}
