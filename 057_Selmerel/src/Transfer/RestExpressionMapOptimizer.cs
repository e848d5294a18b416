/*
 * Finds, for each action whose item data starts a REST expression optimization, where its incoming
 * document paths map into each apply-query-params action, and records each path, destination and
 * target in BackTrackingInfo. The constructor does all the work in order: apply-query-params
 * actions build their info, start items and destination names are gathered, then every start item
 * is visited, so results are complete once it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class RestExpressionMapOptimizer
    {
        private IEnumerable<string> Destinations;
        
        private readonly RDataflowDocument Document;
        private readonly DataflowDependencyGraph Graph;
        private List<IStartRestExpressionOptimization> StartingItems;        
        public RestExpressionMapOptimizer(RDataflowDocument doc, DataflowDependencyGraph graph)
        {
            BackTrackingInfo = new();
            Document = doc;
            Graph = graph;
            
            ConstructItemsLayout();
            ConstructParameters();

            Visit();
        }

        public RestExpressionGraphInfoList BackTrackingInfo { get; }
        
        private void ConstructItemsLayout()
        {
            Document.Actions.Where(x => x.ItemData is DataflowItemDataApplyQueryParams)
                .ForEach(x => ((DataflowItemDataApplyQueryParams)x.ItemData).BuildInfo());
        }

        private void ConstructParameters()
        {
            StartingItems = Document
             .Actions
             .Where(x => x.ItemData is IStartRestExpressionOptimization)
             .Select(x=>x.ItemData as IStartRestExpressionOptimization).ToList();

            // Destinations is a deferred query over Document.Actions, evaluated again for each
            // start item visited.
            Destinations = Document.Actions.Where(x => x.ItemData is DataflowItemDataApplyQueryParams).Select(x => x.Name);
        }

        private void Visit()
        {
            StartingItems?.ForEach(VisitAction);
        }

        private void VisitAction(IStartRestExpressionOptimization item)
        {
            // Paths come back as "Document." plus the end path of each data map ending at this
            // action.
            var incomingFields = Document.Maps.GetIncomingDocumentPaths(item.ActionName);             
            GetIncomingForFields(incomingFields, item.ActionName);            
        }

        private void GetIncomingForFields(IEnumerable<string> paths, string name)
        {
            Destinations.ForEach(destinationActionName =>
            {
                paths.ForEach((string path) =>
                {
                    // Every path is tried against every destination; pairs with no mapping (null
                    // or empty) are skipped, so n paths and m destinations add at most n×m
                    // entries.
                    var mappedTo = Graph.GetMappedTo(path.AsSpan() .ToString(), destinationActionName);
                    if (string.IsNullOrEmpty(mappedTo) )
                    {
                        return;
                    }
                    BackTrackingInfo.Add(path, destinationActionName, mappedTo);
                });
            });
        }
    }
}
