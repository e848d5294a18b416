/*
 * Builds the impact grid rows from the item nodes that GraphViewManager collected. Document names
 * come from the visited nodes and from every main-graph document that lists the data-source part
 * of the item path. Each document is then expanded recursively through its Dependents in the main
 * graph into a set keyed by name. Every collected document becomes one GridViewDTO, with its data
 * sources cut down to those seen among the visited nodes. Grid is never cleared, so calling
 * BuildGrid twice appends the rows again.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    public class GridViewManager
    {
        private readonly LineageGraph _mainGraphSource;
        private readonly string _itemPath = string.Empty;
        private readonly Dictionary<string, LineageGraphNode> _documentNodes = new();

        public List<GridViewDTO> Grid { get; set; } = new();


        /// <summary>
        /// The node dictionary is the one GetGraph returned. MainGraphSource is read once here, so
        /// a later change to that static is not seen.
        /// </summary>
        public GridViewManager(string path, Dictionary<string, LineageGraphNode> documentNodes)
        {
            _itemPath = path;
            _documentNodes = documentNodes;
            _mainGraphSource = LineageManagerBase.MainGraphSource;
        }

        public List<GridViewDTO> BuildGrid()
        {
            // first fetch all documents and data assets from main graph according to impacted graph
            var impactedItemsFromGraph = GetImpactedItemsFromGraph();

            // including all Documents and Data Assets which are not mapped in graph but are present in Data Lineage.
            // Loop through impacted documents and get document items which are in dependents from main graph and is not present in this dictionary

            var impactedDataAssetsAndDocuments =
                GetDocumentsFromMainSource(
                    impactedItemsFromGraph
                        .Distinct()
                        .ToList()
                );

            UpdateParentAndToGridData(impactedDataAssetsAndDocuments.Values.ToList());

            return Grid;
        }


        private List<string> GetImpactedItemsFromGraph()
        {
            // With no item path no document is collected and the grid stays empty.
            if (string.IsNullOrWhiteSpace(_itemPath))
            {
                return new List<string>();
            }

            // Consolidated data-source nodes are skipped. The rest yield the document of their
            // element or action; other node types and blank names are dropped.
            var impactedDocuments = _documentNodes.Values
                .Where(item => !item.Node.Name.Contains(LineageManagerBase.ConsolidatedDataSource))
                .Select(item => GetDocumentNameFromNode(item.Node))
                .Where(documentName => !string.IsNullOrWhiteSpace(documentName))
                .ToList();
            impactedDocuments.AddRange(AddAllDocumentsRelatedToDataSource());
            return impactedDocuments ?? new List<string>();
        }

        private List<string> AddAllDocumentsRelatedToDataSource()
        {
            var impactedDocuments = new List<string>();
            // Example: a path "A", "B", "C" joined by PathDelimiter splits into three parts,
            // ignoring empty ones, and "B" is taken as the data source. A path with fewer than two
            // parts adds nothing.
            var nodePathParts = _itemPath.Split(new[] { LineageManagerBase.PathDelimiter },
                System.StringSplitOptions.RemoveEmptyEntries);

            if (nodePathParts.Length >= 2)
            {
                var dataSource = nodePathParts[1]; // Second part is the data source path

                // Add all documents that have this data source in their DataSources
                var dataSourceDocuments = _mainGraphSource?.Documents
                    .Where(doc => doc.DataSources.Contains(dataSource))
                    .Select(doc => doc.Name);


                if (dataSourceDocuments != null)
                {
                    impactedDocuments.AddRange(dataSourceDocuments);
                }
            }

            return impactedDocuments;
        }

        /// <summary>
        /// Depth-first walk over Dependents in the main graph. The dictionary is shared, and a
        /// document is added before its dependents, so each document is expanded once and cycles
        /// end.
        /// </summary>
        private LineageDocument GetDocumentGraphItems(LineageDocument item,
            Dictionary<string, LineageDocument> impactedDocuments)
        {
            if (!impactedDocuments.ContainsKey(item.Name))
            {
                impactedDocuments.Add(item.Name, item);
            }

            foreach (string dependent in item.Dependents)
            {
                var dependEsonItem = _mainGraphSource.Documents[dependent];

                LineageDocument dependEsonDocument = null;
                if (impactedDocuments.ContainsKey(dependent))
                {
                    dependEsonDocument = _mainGraphSource.Documents[dependent];
                }
                else
                {
                    dependEsonDocument = GetDocumentGraphItems(dependEsonItem, impactedDocuments);
                }

                if (dependEsonDocument != null && !impactedDocuments.ContainsKey(dependEsonDocument.Name))
                {
                    impactedDocuments.Add(dependEsonDocument.Name, dependEsonDocument);
                }
            }

            return item;
        }

        private Dictionary<string, LineageDocument> GetDocumentsFromMainSource(
            List<string> documents)
        {
            var impactedDocuments = new Dictionary<string, LineageDocument>();

            foreach (var document in documents)
            {
                if (document == null)
                {
                    continue;
                }

                // Blank entries are skipped, and one dictionary is shared across all names, so
                // documents reached from several starting names appear once.
                var item = _mainGraphSource.Documents[document];

                if (!impactedDocuments.ContainsKey(item.Name))
                {
                    impactedDocuments.Add(item.Name, item);
                }

                GetDocumentGraphItems(item, impactedDocuments);
            }

            return impactedDocuments;
        }

        private void UpdateParentAndToGridData(List<LineageDocument> documents)
        {
            foreach (var document in documents)
            {
                // Parent assets are the file names of the document's Dependents.
                var parentDocuments = document.Dependents
                    .Cast<string>()
                    .Select(x => Selmerel.Core.FilePath.GetFileName(x))
                    .ToList();

                // Create a copy of the document with filtered data sources
                var filteredDocument = FilterIrRelevantDataSources(document);

                var gridRow = GraphAndGridHelper.CreateGridRow(filteredDocument, parentDocuments);

                Grid.Add(gridRow);
            }
        }

        private LineageDocument FilterIrRelevantDataSources(LineageDocument document)
        {
            var relatedDataSources = new List<string>();
            // Used to leave the queried data source itself out of each row; the comparison ignores
            // case.
            var itemPath = NodeNameParser.RemoveConsolidateName(_itemPath);

            // Get all data sources that are present in _documentNodes
            var validDataSources = document.DataSources.Where(ds => !string.IsNullOrWhiteSpace(ds));

            foreach (var dataSource in validDataSources)
            {
                // A data source is kept when any visited node's action carries it as
                // LineageDataSource; all nodes are scanned for each data source, and duplicates
                // are dropped when the copy is built.
                if (_documentNodes.Any(kvp => IsMatchingDataSource(dataSource, kvp.Value.Node)) &&
                    !string.Equals(itemPath, dataSource,
                        System.StringComparison.OrdinalIgnoreCase)) // Skip query data source
                {
                    relatedDataSources.Add(dataSource);
                }
            }

            // Create a new document object with filtered data sources
            return new LineageDocument
            {
                Name = document.Name,
                Dependents = document.Dependents,
                DependsOn = document.DependsOn,
                DependsOnDeployments = document.DependsOnDeployments,
                DependsOnJobs = document.DependsOnJobs,
                TemplateName = document.TemplateName,
                DocumentHash = document.DocumentHash,
                DataSources = relatedDataSources.Distinct().ToList()
            };
        }

        /// <summary>
        /// An element matches through its action, found by ActionId in the main graph. A missing
        /// action gives false, because blank data sources were already removed. Other node types
        /// never match.
        /// </summary>
        private bool IsMatchingDataSource(string dataSource, object node)
        {
            if (node is LineageElement lineageElement)
            {
                var action = _mainGraphSource.DocumentActions.FirstOrDefault(action =>
                    action.UniqueId == lineageElement.ActionId);
                return action?.LineageDataSource == dataSource;
            }

            if (node is LineageAction lineageAction)
            {
                return lineageAction.LineageDataSource == dataSource;
            }

            return false;
        }

        /// <summary>
        /// Elements give their Document and actions their DocumentName; any other object, or null,
        /// gives null.
        /// </summary>
        private string GetDocumentNameFromNode(object node)
        {
            return node is LineageElement element
                ? element.Document
                : (node as LineageAction)?.DocumentName;
        }
    }
}
