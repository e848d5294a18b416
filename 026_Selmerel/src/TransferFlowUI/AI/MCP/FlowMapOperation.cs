using System;
using Selmerel.Core;
using System.Threading.Tasks;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Models;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using System.Linq;
using System.Collections.Generic;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.TransferFlowUI.AI.MCP
{
    /// <summary>
    /// Tool operations that read, add, auto-create and check field mappings between actions of the
    /// active flow document. Every tool returns a response object and never throws to the caller.
    /// </summary>
    public class FlowMapOperation : FlowDocumentOperationsBase, IMcpFlowMaps
    {
        public override string ServiceName => "FlowMapOperations";

        [McpTool(permittedInAskMode: true, requiresOpenDocument: true)]
        public Task<McpToolResponse> GetMaps(string searchString)
        {
            try
            {
                // Get the currently active Dataflow document
                var document = GetDocument();
                
                var maps = document.SearchMaps(searchString);

                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = maps,
                    ErrorMessage = null
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = false,
                    Result = null,
                    ErrorMessage = $"Failed to get flow maps: {ex.Message}"
                });
            }
        }
        
        [McpTool(permittedInAskMode: true, requiresOpenDocument: true)]
        public Task<McpToolResponse> GetMapFromSource(string sourcePath)
        {
            try
            {
                // Retrieve the active FlowDocument
                var doc = GetDocument();
       
                // Contains matches anywhere in the start path, so a short source path also returns
                // maps whose start merely includes it as a substring.
                var mappedChildren = doc.Maps
                    .GetMapsBySource(s => s.Start.Contains(sourcePath))
                    .SelectMany(kv => kv.Value);

                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = mappedChildren,
                    ErrorMessage = null
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = false,
                    Result = null,
                    ErrorMessage = $"Failed to get mappings from source: {ex.Message}"
                });
            }
        }

        /// <summary>
        /// Validates source and destination paths exist on their respective actions.
        /// </summary>
        /// <param name="document">The FlowDocument containing the actions.</param>
        /// <param name="sourcePath">The source path to validate.</param>
        /// <param name="destinationPath">The destination path to validate.</param>
        /// <returns>True if both paths are valid; otherwise, false.</returns>
        private (bool isValid, string error) ValidateMapPaths(Selmerel.Transfer.FlowDocument document, string sourcePath, string destinationPath)
        {
            // The action name is the text before the first dot; a path with no dot is treated
            // whole as the action name.
            var sourceActionName = sourcePath.Split('.')[0];
            var destActionName = destinationPath.Split('.')[0];

            // Check if both actions exist
            if (!document.Actions.Contains(sourceActionName) || !document.Actions.Contains(destActionName))
            {
                return (false, "Invalid mapping: Source or destination action does not exist");
            }

            var sourceAction = document.Actions[sourceActionName];
            var destAction = document.Actions[destActionName];

            var objSource = new ObjectPath(sourcePath);
            var objDest = new ObjectPath(destinationPath);

            // The source must exist in the action's outbound fields and the destination in the
            // inbound fields; the reverse direction is rejected.
            if (!objSource.IsValid(sourceAction.OutboundMeta))
            {
                return (false, $"Invalid mapping: Source path '{sourcePath}' does not exist");
            }

            if (!objDest.IsValid(destAction.InboundMeta))
            {
                return (false, $"Invalid mapping: Destination path '{destinationPath}' does not exist");
            }

            return (true, null);
        }

        /// <summary>
        /// Verifies that the provided maps were actually added to the FlowDocument.
        /// </summary>
        /// <param name="document">The FlowDocument to check.</param>
        /// <param name="maps">A collection of (sourcePath, destinationPath) tuples to verify.</param>
        /// <returns>True if all maps are found in the document; otherwise, false.</returns>
        private (bool isValid, string error) VerifyMapsAdded(FlowDocument document, IEnumerable<(string SourcePath, string DestinationPath)> maps)
        {
            // A pair counts as added only when a map with exactly this start and exactly this end
            // exists, so this check uses equality, unlike the prefix and substring searches
            // elsewhere.
            var missingMaps = maps.Where(pair =>
                !document.Maps.GetMapsBySource(s => s.Start == pair.SourcePath)
                    .SelectMany(kv => kv.Value)
                    .Any(m => m.End == pair.DestinationPath))
                .ToList();

            if (missingMaps.Any())
            {
                var missingInfo = string.Join(", ", missingMaps.Select(p => $"({p.SourcePath} -> {p.DestinationPath})"));
                return (false, $"Failed to verify that the following mappings were actually added to the document: {missingInfo}");
            }

            return (true, null);
        }

        [McpTool(permittedInAskMode: true, requiresOpenDocument: true)]
        public Task<McpToolResponse> AddMapToFlow(
            string sourcePath, 
            string destinationPath, 
            MapValueType mapValueType = MapValueType.Value)
        {
            try
            {
                var document = GetDocument();
                
                // Validate both paths
                var (isValid, error) = ValidateMapPaths(document, sourcePath, destinationPath);
                if (!isValid)
                {
                    return Task.FromResult(new McpToolResponse
                    {
                        Success = false,
                        Result = null,
                        ErrorMessage = error
                    });
                }

                // A one-to-one map carrying the requested value type; Value is the default
                // when the caller passes none.
                var newMap = new FlowDocumentItemMap(sourcePath, destinationPath, MapType.Data)
                {
                    MapValueType = mapValueType
                };

                // Wait blocks until the add finishes so the verification below sees the new map.
                document.AddMap(newMap).Wait();
                
                // Verify the map was added
                (isValid, error) = VerifyMapsAdded(document, new[] { (sourcePath, destinationPath) });
                // Paths passed validation but the map still cannot be found, for example when the
                // add was refused inside the document; this is reported as a failure, not success.
                if (!isValid)
                {
                    return Task.FromResult(new McpToolResponse
                    {
                        Success = false,
                        Result = null,
                        ErrorMessage = error
                    });
                }
                
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = $"Mapping from {sourcePath} to {destinationPath} added successfully with map value type {mapValueType}",
                    ErrorMessage = null
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = false,
                    Result = null,
                    ErrorMessage = $"Failed to add mapping: {ex.Message}"
                });
            }
        }

        [McpTool(permittedInAskMode: true, requiresOpenDocument: false)]
        public Task<McpToolResponse> AddMapsToFlow((string SourceFieldName, string DestinationFieldName)[] sourceDestinationPairs)
        {
            try
            {
                var document = GetDocument();
                
                // An empty array raises here and is turned into a failed response by the catch
                // below.
                if (sourceDestinationPairs.Length < 1)
                {
                    throw new InvalidOperationException("No mappings supplied.");
                }
                
                var transaction = new FlowDocumentTransaction() { Description = "Add Multiple Mappings" };
               
                // The selection is lazy; the maps are created when AddMaps enumerates them. Bulk
                // maps always use the default map value type.
                var newMaps = sourceDestinationPairs.Select(pair => new FlowDocumentItemMap(pair.SourceFieldName, pair.DestinationFieldName, MapType.Data));
                
                document.AddMaps(newMaps, transaction);
                
                // Verify all maps were added
                var (isValid, error) = VerifyMapsAdded(document, sourceDestinationPairs);
                if (!isValid)
                {
                    return Task.FromResult(new McpToolResponse
                    {
                        Success = false,
                        Result = null,
                        ErrorMessage = error
                    });
                }
               
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = $"{sourceDestinationPairs.Length} mappings added successfully",
                    ErrorMessage = null
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = false,
                    Result = null,
                    ErrorMessage = $"Failed to add mappings: {ex.Message}"
                });
            }
        }

        [McpTool(permittedInAskMode: true, requiresOpenDocument: false)]
        public Task<McpToolResponse> AutoMapBetweenActions(string sourcePath, string destinationPath)
        {
            try
            {
                // Get the currently active Dataflow document
                var document = GetDocument();

                var objSource = new ObjectPath(sourcePath);
                var objDest = new ObjectPath(destinationPath);

                // Get the source and destination actions from the document
                var sourceAction = document.Actions[objSource.TopMetaName];
                var destAction = document.Actions[objDest.TopMetaName];

                // This only checks the actions exist; field paths are not validated before the map
                // is added.
                if (sourceAction == null || destAction == null)
                {
                    return Task.FromResult(new McpToolResponse
                    {
                        Success = false,
                        Result = null,
                        ErrorMessage = "Source or destination action not found"
                    });
                }

                // Create a new map using the source and destination paths
                var newMap = new FlowDocumentItemMap(sourcePath, destinationPath, MapType.Data);

                // Add the map to the document
                document.AddMap(newMap).Wait();

                // Get detailed mapping information with path routes
                var detailedMessage = GenerateDetailedMappingMessage(document, sourcePath, destinationPath, objSource, objDest);

                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = detailedMessage,
                    ErrorMessage = null
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = false,
                    Result = null,
                    ErrorMessage = $"Failed to auto-map between actions: {ex.Message}"
                });
            }
        }

        [McpTool(permittedInAskMode: true, requiresOpenDocument: true)]
        public Task<McpToolResponse> AddMapBetweenFlowDocumentActions(string startActionName, string endActionName, string filePath, string mapName = null,string description = null)
        {
            try
            {
                // Get the FlowDocument for the given file
                var document = GetDocument(filePath);
                
                // These lookups are made only for their side effect of failing when an action is
                // missing; the results are discarded.
                var _ = GetAction(document, startActionName);
                var __ = GetAction(document, endActionName);
                
                // Set the map name
                if (mapName is null or "")
                {
                    mapName = $"Map from {startActionName} to {endActionName}";
                }

                // Create the map between the actions
                var map = new FlowDocumentItemMap()
                {
                    Start = startActionName,
                    End = endActionName
                };

                var transaction = new FlowDocumentTransaction()
                {
                    Description = $"Add map from {startActionName} to {endActionName}"
                };

                // The transaction records the insert so observers, such as undo and the designer,
                // learn of the new map.
                transaction.Items.Add(map, TransactionActionType.Add, null);
    
                // Add the map to the flow document
                document.Maps.Add(map);    
                // Notification follows the add so observers see the map already in the collection.
                document.NotifyObservers(transaction);
                
                // Return response containing information about the added map
                return Task.FromResult(BuildSuccessResponse(new
                {
                    Name = mapName,
                    StartActionName = startActionName,
                    EndActionName = endActionName,
                    Message = $"Map created successfully between {startActionName} and {endActionName}"
                }));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }
        
        [McpTool(permittedInAskMode: true, requiresOpenDocument: true)]
        public Task<McpToolResponse> GetUnmappedFields(string actionName)
        {
            try
            {
                // Get the currently active Dataflow document
                var document = GetDocument();

                // Get the action from the document
                var action = document.Actions[actionName];
                
                if (action == null)
                {
                    throw new ArgumentException($"Action {actionName} not found");
                }
                
                // The cast to the dataflow document type means this tool fails, via the catch,
                // when the active document is not a dataflow document.
                var unmappedDest = ((DataflowItemDataWithLayout)action.ItemData).GetUnmappedFields((DataflowDocument)document);

                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = unmappedDest,
                    ErrorMessage = null
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = false,
                    Result = null,
                    ErrorMessage = $"Failed to get unmapped fields: {ex.Message}"
                });
            }
        }

        [McpTool(permittedInAskMode: true, requiresOpenDocument: false)]
        public Task<McpToolResponse> GetMapsBetweenActions(string sourceAction, string destinationAction)
        {
            try
            {
                // Get the currently active Dataflow document
                var document = GetDocument();

                // Get the source and destination actions from the document
                var sourceActionItem = document.Actions[sourceAction];
                var destActionItem = document.Actions[destinationAction];

                if (sourceActionItem == null || destActionItem == null)
                {
                    throw new ArgumentException("Source or destination action not found");
                }

                // Get all mappings between the source and destination actions
                var mapsBetweenActions = document.Maps
                    .GetMapsBySource(s => s.Start == sourceAction || s.Start.StartsWith(sourceAction + "."))
                    .SelectMany(kv => kv.Value)
                    .Where(m => m.End == destinationAction || m.End.StartsWith(destinationAction + "."));

                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = mapsBetweenActions.ToArray(),
                    ErrorMessage = null
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = false,
                    Result = null,
                    ErrorMessage = $"Failed to get maps between actions: {ex.Message}"
                });
            }
        }

        [McpTool(permittedInAskMode: true, requiresOpenDocument: true)]
        public Task<McpToolResponse> ValidateMappings(string sourceAction, string destinationAction)
        {
            try
            {
                // Get the currently active Dataflow document
                var document = GetDocument();

                // Get the source and destination actions from the document
                var sourceActionItem = document.Actions[sourceAction];
                var destActionItem = document.Actions[destinationAction];

                if (sourceActionItem == null || destActionItem == null)
                {
                    throw new ArgumentException("Source or destination action not found");
                }

                // The two actions are only checked for existence; the verifier checks every action
                // in the document, not just this pair.
                var context = new FlowDocumentContext(document);

                var verifier = new DataflowVerifier(context);
                verifier.VerifyActions();

                // Success depends on the error count alone, so warnings still return success. The
                // messages are returned even on failure.
                return Task.FromResult(new McpToolResponse
                {
                    Success = verifier.Messages.ErrorCount == 0,
                    Result = verifier.Messages,
                    ErrorMessage = verifier.Messages.ErrorMessages.ToDelimitedPath("\n")
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = false,
                    Result = null,
                    ErrorMessage = $"Failed to validate mappings: {ex.Message}"
                });
            }
        }

        /// <summary>
        /// Calculates the confidence level of a field match based on exact and partial word matches.
        /// </summary>
        /// <param name="sourceField">The source field name to compare.</param>
        /// <param name="destField">The destination field name to compare.</param>
        /// <returns>A confidence score from 0.0 to 1.0 indicating match quality.</returns>
        private double CalculateFieldMatchConfidence(string sourceField, string destField)
        {
            // Names are split on underscores and spaces. Two words match when either is a
            // case-insensitive prefix of the other. Example: "cust_name" against "customer name
            // id" gives 2 matching words out of max(2, 3) = 3, so 0.67.
            var sourceWords = sourceField.Split(new[] { '_', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var destWords = destField.Split(new[] { '_', ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // When both names split into no words the divisor is zero, and this floating-point
            // division gives NaN.
            return (double)sourceWords.Count(sw => 
                destWords.Any(dw => 
                    dw.Equals(sw, StringComparison.OrdinalIgnoreCase) || 
                    dw.StartsWith(sw, StringComparison.OrdinalIgnoreCase) ||
                    sw.StartsWith(dw, StringComparison.OrdinalIgnoreCase))) / Math.Max(sourceWords.Length, destWords.Length);
        }

        /// <summary>
        /// Generates a detailed mapping message with path routes and mapping details in a condensed format to save tokens.
        /// </summary>
        /// <param name="document">The document containing the mappings.</param>
        /// <param name="sourcePath">The source path that was mapped.</param>
        /// <param name="destinationPath">The destination path that was mapped.</param>
        /// <param name="sourceObjPath">The parsed source object path.</param>
        /// <param name="destObjPath">The parsed destination object path.</param>
        /// <returns>A condensed detailed mapping message with simplified path routes and mapping details.</returns>
        private string GenerateDetailedMappingMessage(FlowDocument document, string sourcePath, string destinationPath, ObjectPath sourceObjPath, ObjectPath destObjPath)
        {
            var sourceActionName = sourceObjPath.TopMetaName;
            var destActionName = destObjPath.TopMetaName;

            // Get all mappings between the source and destination actions
            var mappingsBetweenActions = document.Maps
                .Where(m => (m.Start == sourceActionName || m.Start.StartsWith(sourceActionName + ".")) && (m.End == destActionName || m.End.StartsWith(destActionName + ".")))
                .ToArray();

            // Create condensed summary of mapping count
            var totalMappings = mappingsBetweenActions.Length;

            // Create simplified descriptions of individual mappings between actions
            var simplifiedMappingDescriptions = CreateSimplifiedMappingDescriptions(mappingsBetweenActions, sourceActionName, destActionName);

            return $"Successfully auto-mapped from {sourcePath} to {destinationPath}. " +
                   $"Total mappings between {sourceActionName} and {destActionName}: {totalMappings}. " +
                   $"Mapping overview: {string.Join(", ", simplifiedMappingDescriptions)}";
        }

        /// <summary>
        /// Creates simplified mapping descriptions.
        /// </summary>
        /// <param name="mappings">Array of mappings to process.</param>
        /// <param name="sourceActionName">Source action name to remove from paths.</param>
        /// <param name="destActionName">Destination action name to remove from paths.</param>
        /// <returns>Array of simplified mapping descriptions.</returns>
        private string[] CreateSimplifiedMappingDescriptions(FlowDocumentItemMap[] mappings, string sourceActionName, string destActionName)
        {
            // Only maps whose paths begin with the action name and a dot are shortened; the other
            // counted maps are left out of the overview.
            var descriptions = new List<string>();
            
            var processedMappings = mappings
                .Where(m => m.Start.StartsWith(sourceActionName + ".") && m.End.StartsWith(destActionName + "."))
                .Select(m => new
                {
                    SourceField = m.Start.Substring(sourceActionName.Length + 1),
                    TargetField = m.End.Substring(destActionName.Length + 1),
                    m.MapValueType
                })
                .ToList();

            var sameNameFields = processedMappings
                .Where(m => m.SourceField == m.TargetField)
                .Select(m => m.SourceField)
                .ToList();

            var differentNameMappings = processedMappings.Where(m => m.SourceField != m.TargetField).ToList();
            
            // Add condensed summary for fields with matching names
            if (sameNameFields.Any())
            {
                // All same-name maps are collapsed into one wildcard line to keep the message
                // short; their individual value types are not shown.
                descriptions.Add($"{sourceActionName}.* -> {destActionName}.*");
            }
            
            // Add detailed mappings for fields with different names
            foreach (var mapping in differentNameMappings)
            {
                // The type is shown only when it differs from Value, the default, so most
                // lines carry no suffix.
                var typeIndicator = mapping.MapValueType != MapValueType.Value ? $" [{mapping.MapValueType}]" : "";
                descriptions.Add($"{sourceActionName}.{mapping.SourceField} -> {destActionName}.{mapping.TargetField}{typeIndicator}");
            }

            return descriptions.ToArray();
        }
    }
}
