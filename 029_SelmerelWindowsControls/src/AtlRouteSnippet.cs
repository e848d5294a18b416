/*
 * Builds a snippet for a route command holding a single rule. The rule pairs a dataset-name
 * identifier placeholder with a rule expression placeholder, and the command's second argument is
 * null.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    public class AtlRouteSnippet : AtlTransformationSnippet
    {
        public AtlRouteSnippet()
        {
            AtlRouteRule routeRule = new(AddIdentifier(Localizable.Strings.RuleDatasetName), AddExpression(Localizable.Strings.Rule));

            SnippetName = Localizable.Commands.AtlRoute;
            SnippetCommand = new AtlRoute(new[] { routeRule }, null);

        }
    }
}
