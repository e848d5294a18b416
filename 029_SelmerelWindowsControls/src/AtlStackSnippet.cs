using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    public class AtlStackSnippet : AtlTransformationSnippet
    {
        /// <summary>
        /// A constructor responsible for constructing AtlStack command and setting its 
        /// properties.
        /// </summary>
        public AtlStackSnippet()
        {
            SnippetName = Localizable.Commands.AtlStackDataset;
            // One output column and one value group holding a single placeholder expression list,
            // which is the smallest stack the template can show.
            SnippetCommand = new AtlStack(new[] { AddColumn("OutputColumnName") }, new[] { new AtlValueGroup(new[] { AddSelectedExpressions(Localizable.Strings.Values1) }) });
        }
    }
}
