/*
 * Adds a "Plots" top node to the server browser tree when at least one plot endpoint survives the
 * search keyword filter.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Server;

namespace Selmerel.ServerManager
{
    public class PlotsTreeBuilder
    {
        private readonly ServerBrowserTreeWPF _View;

        public PlotsTreeBuilder(ServerBrowserTreeWPF view)
        {
            _View = view;
        }

        internal void BuildPlotView(IEnumerable<Endpoint> plots)
        {
            if (!FilteredPlots(plots).Any())
                return;

            var topNode = new TreeNodePlotViewTop("Plots");
            // The node gets the full plots list, not the filtered one; the filter only decides
            // whether the node is shown at all.
            topNode.AddPlots(plots);
            _View?.Items.Add(topNode);
        }

        private IEnumerable<Endpoint> FilteredPlots(IEnumerable<Endpoint> plots)
        {
            // An empty or missing keyword, or no plots, returns the input unfiltered.
            if (string.IsNullOrEmpty(_View?.KeywordForSearch) || !plots.Any())
            {
                return plots;
            }

            var filteredPlots = plots.Where(plot =>
                            ServerBrowserSearch.MatchesCurrentNode(plot, _View?.KeywordForSearch, true)).ToList();

            return filteredPlots;
        }
    }
}
