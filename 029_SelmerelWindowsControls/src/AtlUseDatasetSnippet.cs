/*
 * Builds a snippet for an AtlUseDataset command whose only argument is an identifier placeholder
 * for the dataset name.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    public class AtlUseDatasetSnippet : AtlTransformationSnippet
    {
        public AtlUseDatasetSnippet()
        {
            SnippetName = Localizable.Commands.AtlUseDataset;
            SnippetCommand = new AtlUseDataset(AddIdentifier(Localizable.Strings.DatasetName));
        }
    }
}
