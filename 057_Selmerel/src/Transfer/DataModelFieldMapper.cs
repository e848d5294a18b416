/*
 * Builds the field-to-field maps of a dataflow document between a source action and a target
 * action that is a destination database, an SCD or a fact load, optionally passing some columns
 * through an expression action on the way. The constructor loads JSON mappings when a mapping file
 * path is set and hands them to the entity mapping service, whose HasMappings flag then switches
 * every later lookup between explicit mappings and name-based discovery. In discovery mode, each
 * target field is matched by name ignoring case in the source layout, or else by searching parent
 * relationships for a dotted alias path such as "Ord.Cust.Region". OptimizePath then shortens such
 * paths. For expressions, CreateExpressionTransformation builds the action first, and
 * MapFieldsWithExpressions then wires source to expression to target and reroutes any direct maps
 * that bypass it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class DataModelFieldMapper
    {
        /// <summary>
        /// Supplies the data model (layouts and relationships) and the target options (mapping file
        /// path, Upsert flag) used throughout.
        /// </summary>
        private readonly DatabaseCopyContext _copyContext;
        /// <summary>
        /// Needed only during construction to read the mapping file.
        /// </summary>
        private readonly MappingService _jsonService;
        /// <summary>
        /// Every mapping lookup goes through this service; its HasMappings result decides whether
        /// fields are mapped only from the loaded mappings or found by name and relationship
        /// search.
        /// </summary>
        public readonly EntityMappingService _entityService;

        public bool HasMappings => _entityService.HasMappings;

        public bool IsSourceTable(string tableName) => _entityService.IsSourceTable(tableName);
        public bool IsTargetTable(string tableName) => _entityService.IsTargetTable(tableName);
        public string GetSourceTableName(string targetTableName) => _entityService.GetSourceTableName(targetTableName);

        /// <summary>
        /// When MappingFilePath is null or its UncPath is empty, both dictionaries stay null and
        /// the entity service is built without loaded mappings.
        /// </summary>
        public DataModelFieldMapper(DatabaseCopyContext copyContext)
        {
            _copyContext = copyContext;
            _jsonService = new MappingService(copyContext);
            
            Dictionary<string, MappingService.TableMappingInfo> jsonMappings = null;
            Dictionary<string, string> tableMappings = null;

            if (!string.IsNullOrEmpty(copyContext.DatabaseCopyTargetOptions.MappingFilePath?.UncPath))
            {
                (jsonMappings, tableMappings) = _jsonService.LoadMappings(copyContext.DatabaseCopyTargetOptions.MappingFilePath.UncPath);
            }

            _entityService = new EntityMappingService(jsonMappings, tableMappings, copyContext);
        }

        public string GetTargetTableName(string sourceTableName) => _entityService.GetTargetTableName(sourceTableName);

        public bool HasExpressionFields(string sourceTableName) => _entityService.HasExpressionFields(sourceTableName);

        /// <summary>
        /// Fact loads take their field list from the fact item's inbound metadata; all other
        /// targets use the target layout.
        /// </summary>
        public void MapFields(string SourceEntity, string TargetEntity, FlowDocumentItemAction source,
            FlowDocumentItemAction target, DataflowDocument dataflow, bool isFactTable = false)
        {
            if (isFactTable)
            {
                MapFactFields(SourceEntity, TargetEntity, source, target, dataflow);
                return;
            }
            
            MapDimensionOrRegularFields(SourceEntity, TargetEntity, source, target, dataflow);
        }

        /// <summary>
        /// Returns null when the source table has no expression fields, so callers must check
        /// before adding the action or calling MapFieldsWithExpressions. Inputs are added before
        /// outputs so that an output column named like an input reuses that field and only gets its
        /// expression set.
        /// </summary>
        public FlowDocumentItemAction CreateExpressionTransformation(string sourceTableName, FlowDocumentItemAction source)
        {
            var expressionFields = _entityService.GetExpressionFields(sourceTableName);
            if (!expressionFields.Any())
            {
                return null; 
            }

            var expressionAction = new FlowDocumentItemAction("Expression", FieldPathBuilder.BuildExpressionActionName(sourceTableName));
            var expressionListItemData = expressionAction.ItemData as DataflowItemDataExpressionList;

            AddInputFieldsToExpression(expressionFields, expressionListItemData);
            AddOutputFieldsToExpression(expressionFields, expressionListItemData);

            return expressionAction;
        }

        /// <summary>
        /// Gathers the source columns referenced by all expressions. Distinct removes repeated
        /// column objects, and the case-insensitive set also drops entries whose FieldName differs
        /// only by case, so "Amount" and "amount" give one field. Each input is also marked as
        /// output so its value passes through the expression step.
        /// </summary>
        private void AddInputFieldsToExpression(List<MappingService.ColumnMappingInfo> expressionFields, 
            DataflowItemDataExpressionList expressionListItemData)
        {
            var allSourceColumns = expressionFields
                .SelectMany(e => e.ExpressionSourceColumns)
                .Distinct()
                .ToList();

            var processedFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var col in allSourceColumns)
            {
                if (!processedFields.Contains(col.FieldName))
                {
                    processedFields.Add(col.FieldName);
                    
                    expressionListItemData.Layout.Fields.Add(new RecordField
                    {
                        Name = col.FieldName,
                        IsInput = true,
                        IsOutput = true,
                        DataType = col.DataType
                    });
                }
            }
        }

        /// <summary>
        /// Adds each expression column as an output-only field carrying its expression. If a field
        /// of that name already exists, for example an input passed through, only its Expression is
        /// replaced, so the layout never holds the name twice.
        /// </summary>
        private void AddOutputFieldsToExpression(List<MappingService.ColumnMappingInfo> expressionFields, 
            DataflowItemDataExpressionList expressionListItemData)
        {
            foreach (var field in expressionFields)
            {
                if (!expressionListItemData.Layout.Fields.Contains(field.ColumnName))
                {
                    expressionListItemData.Layout.Fields.Add(new RecordField
                    {
                        Name = field.ColumnName,
                        IsInput = false,
                        IsOutput = true,
                        Expression = field.Expression,
                        DataType = field.DataType
                    });
                }
                else
                {
                    var recordField = (RecordField)expressionListItemData.Layout.Fields[field.ColumnName, true];
                    recordField.Expression = field.Expression;
                }
            }
        }

        /// <summary>
        /// The order matters: expression inputs and outputs are wired first, ordinary maps are
        /// added next (skipped when the target is staging), and the conflict pass runs last because
        /// it needs both the direct and the expression maps to be present.
        /// </summary>
        public void MapFieldsWithExpressions(string sourceEntity, string targetEntity, FlowDocumentItemAction source,
            FlowDocumentItemAction expressionAction, FlowDocumentItemAction target, DataflowDocument dataflow,
            bool isTargetAsStaging=false, bool isFactTable = false)
        {
            MapSourceColumnsToExpressionInputs(sourceEntity, source, expressionAction, dataflow);
            MapExpressionOutputsToTarget(sourceEntity, targetEntity, expressionAction, target, dataflow);

            if (!isTargetAsStaging)
            {
                MapFields(sourceEntity, targetEntity, source, target, dataflow, isFactTable);
            }

            RemoveConflictingDirectMappings(source, expressionAction, target, dataflow);
        }
        
        
        /// <summary>
        /// Scans every map in the document for start points used by more than one map. When one of
        /// them feeds the expression action and others go straight to the target, the direct ones
        /// are replaced by maps from the expression field. For example, "Src.Price" to "Expr.Price"
        /// plus "Src.Price" to "Tgt.Price" leaves "Src.Price" to "Expr.Price" and adds "Expr.Price"
        /// to "Tgt.Price".
        /// </summary>
        private void RemoveConflictingDirectMappings(FlowDocumentItemAction source, 
            FlowDocumentItemAction expressionAction, FlowDocumentItemAction target, DataflowDocument dataflow)
        {
            var sourceFieldsWithMultipleMappings = dataflow.Maps
                .GroupBy(m => m.Start)
                .Where(g => g.Count() > 1)
                .Select(g => g.Key)
                .ToList();

            // Changes are collected and applied after the scan, so the scan sees only the maps
            // that existed before this pass.
            var mapsToRemove = new List<FlowDocumentItemMap>();
            var mapsToAdd = new List<FlowDocumentItemMap>();

            foreach (var sourceField in sourceFieldsWithMultipleMappings)
            {
                var mapsForField = dataflow.Maps.Where(m => m.Start == sourceField).ToList();
                
                // Both prefix tests include the trailing dot, so an action named "Tgt" does not
                // match ends under "Tgt2".
                var toExpressionMap = mapsForField.FirstOrDefault(m => 
                    m.End.StartsWith($"{expressionAction.Name}.", StringComparison.OrdinalIgnoreCase));
                
                var directTargetMaps = mapsForField.Where(m => 
                    m.End.StartsWith($"{target.Name}.", StringComparison.OrdinalIgnoreCase)).ToList();

                if (toExpressionMap != null && directTargetMaps.Any())
                {
                    // Strips "ExprName." from the end path, leaving the expression field name, for
                    // example "Price".
                    var expressionFieldName = toExpressionMap.End.Substring(expressionAction.Name.Length + 1);
                    
                    mapsToRemove.AddRange(directTargetMaps);
                    
                    foreach (var directMap in directTargetMaps)
                    {
                        // Everything after "TargetName." is kept, including any postfix segment
                        // the destination formatter put there.
                        var targetFieldName = directMap.End.Substring((target.Name).Length + 1);
                        mapsToAdd.Add(new FlowDocumentItemMap
                        {
                            Start = $"{expressionAction.Name}.{expressionFieldName}",
                            End = $"{target.Name}.{targetFieldName}"
                        });
                    }
                }
            }

            foreach (var map in mapsToRemove)
            {
                dataflow.Maps.Remove(map);
            }

            foreach (var map in mapsToAdd)
            {
                dataflow.Maps.Add(map);
            }
        }
        
        /// <summary>
        /// Connects each distinct source column used by an expression to the expression input named
        /// by the column's FieldName. A dotted ColumnName is resolved through the relationship
        /// logic and skipped if that yields null; a plain name is used as written.
        /// </summary>
        private void MapSourceColumnsToExpressionInputs(string sourceEntity, FlowDocumentItemAction source, 
            FlowDocumentItemAction expressionAction, DataflowDocument dataflow)
        {
            var expressionFields = _entityService.GetExpressionFields(sourceEntity);
            var allSourceColumns = expressionFields
                .SelectMany(e => e.ExpressionSourceColumns)
                .Distinct()
                .ToList();

            foreach (var col in allSourceColumns)
            {
                string sourceColumnName = col.ColumnName;
                string sourcePath = null;

                if (sourceColumnName.Contains('.'))
                {
                    sourcePath = ResolveSourceFieldPath(sourceEntity, sourceColumnName);
                }
                else
                {
                    sourcePath = sourceColumnName; 
                }

                if (sourcePath != null)
                {
                    dataflow.AddFieldMapping(source.Name, sourcePath, expressionAction, col.FieldName);
                }
            }
        }
        
        /// <summary>
        /// Uses the same formatter as direct mapping, so expression outputs reach the same end path
        /// a direct map would, including the upsert or insert postfix for destination databases.
        /// </summary>
        private void MapExpressionOutputsToTarget(string sourceEntity, string targetEntity, 
            FlowDocumentItemAction expressionAction, FlowDocumentItemAction target, DataflowDocument dataflow)
        {
            var expressionFields = _entityService.GetExpressionFields(sourceEntity);
            var fieldFormatter = CreateFieldFormatter(target);

            foreach (var expressionField in expressionFields)
            {
                var endPath = fieldFormatter(new DbLayoutField { Name = expressionField.ColumnName });
                
                dataflow.Maps.Add(new FlowDocumentItemMap
                {
                    Start = $"{expressionAction.Name}.{expressionField.ColumnName}",
                    End = endPath
                });
            }
        }
        
        /// <summary>
        /// Nothing is mapped when the target has no layout or when every target field is an
        /// excluded SCD type.
        /// </summary>
        private void MapDimensionOrRegularFields(string SourceEntity, string TargetEntity, FlowDocumentItemAction source,
            FlowDocumentItemAction target, DataflowDocument dataflow)
        {
            var targetLayout = GetTargetLayout(target);
            if (targetLayout is null) return;

            var sourceLayout = _copyContext.DataModel.GetDbLayout(SourceEntity);
            var missingFields = GetMissingFields(targetLayout, sourceLayout);
            
            if (!missingFields.Any()) return;

            var fieldFormatter = CreateFieldFormatter(target);

            MapUnmappedFields(missingFields, SourceEntity, TargetEntity, source, target, dataflow, fieldFormatter);
        }
        
        /// <summary>
        /// Only destination database and SCD items carry a layout here; any other item type yields
        /// null.
        /// </summary>
        private DbLayout GetTargetLayout(FlowDocumentItemAction target)
        {
            return target.ItemData switch
            {
                DataflowItemDataDestinationDatabase db => db.DbLayout,
                DataflowItemDataScd scd => scd.DbLayout,
                _ => null
            };
        }

        /// <summary>
        /// Destination database ends include a postfix chosen by the Upsert option; all other
        /// targets get the plain target path. The returned delegate captures the target action.
        /// </summary>
        private Func<DbLayoutField, string> CreateFieldFormatter(FlowDocumentItemAction target)
        {
            if (target.ItemData is DataflowItemDataDestinationDatabase)
            {
                var destinationPostfix = _copyContext.DatabaseCopyTargetOptions.Upsert
                    ? "Input_Upsert"
                    : "Input_Insert";
                return field => FieldPathBuilder.BuildTargetPathWithPostfix(target.Name, destinationPostfix, field.Name);
            }
            
            return missingField => FieldPathBuilder.BuildTargetPath(target.Name, missingField.Name);
        }
        
        /// <summary>
        /// Only fact load items are handled. Their fields come from the inbound metadata, and end
        /// paths are built directly as "Target.Field" without a postfix.
        /// </summary>
        private void MapFactFields(string SourceEntity, string TargetEntity, FlowDocumentItemAction source,
            FlowDocumentItemAction target, DataflowDocument dataflow)
        {
            if (target.ItemData is not DataflowItemDataFactLoad factData) return;

            var inboundMetaFields = factData.InboundMeta.GetAllFields();
            var sourceLayout = _copyContext.DataModel.GetDbLayout(SourceEntity);
            
            var missingFields = GetFactFieldsFromInboundMeta(inboundMetaFields, sourceLayout);

            MapUnmappedFields(missingFields, SourceEntity, TargetEntity, source, target, dataflow,
                field => $"{target.Name}.{field.Name}");
        }
        
        /// <summary>
        /// Returns every target field except the surrogate key, version number, update timestamp
        /// and status flag SCD types, which get no map from the source.
        /// </summary>
        private List<DbLayoutField> GetMissingFields(DbLayout targetLayout, DbLayout sourceLayout)
        {
            return targetLayout.DbFields
                .Where(f => f.ScdFieldType != ScdFieldType.SurrogateKey &&
                            f.ScdFieldType != ScdFieldType.VersionNumber &&
                            f.ScdFieldType != ScdFieldType.UpdateDtTm &&
                            f.ScdFieldType != ScdFieldType.StatusFlag
                        )
                .ToList();
        }

        /// <summary>
        /// Entries in the inbound metadata that are not DbLayoutField are dropped, as are
        /// system-generated fields.
        /// </summary>
        private List<DbLayoutField> GetFactFieldsFromInboundMeta(List<object> inboundMetaFields, DbLayout sourceLayout)
        {
            return inboundMetaFields
                .Where(field => field is DbLayoutField)
                .Cast<DbLayoutField>()
                .Where(f => !f.IsSystemGenerated)
                .ToList();
        }

        /// <summary>
        /// With loaded mappings, only the explicit mapping is tried, and a field without one stays
        /// unmapped. Without them, a case-insensitive name match is tried first and the
        /// relationship search runs only when that fails.
        /// </summary>
        private void MapUnmappedFields(List<DbLayoutField> missingFields,
            string SourceEntity, string TargetEntity,
            FlowDocumentItemAction source,
            FlowDocumentItemAction target, DataflowDocument dataflow,
            Func<DbLayoutField, string> endFieldFormatter)
        {
            foreach (var missingField in missingFields)
            {
                if (_entityService.HasMappings)
                {
                    if (!TryMapFromJson(missingField, SourceEntity, TargetEntity, source, endFieldFormatter, dataflow))
                        continue;
                }
                else if (!TryMapCaseVariantField(missingField, SourceEntity, source, endFieldFormatter, dataflow))
                {
                    TryResolveSourceFieldMapping(missingField, SourceEntity, TargetEntity, source, 
                        endFieldFormatter, dataflow);
                }
            }
        }
        
        /// <summary>
        /// Looks up the source column by target entity and target field name; a blank result
        /// returns false and adds nothing. A dotted column goes through ResolveSourceFieldPath,
        /// which in this mode skips discovery and only applies OptimizePath, so the result is never
        /// null here.
        /// </summary>
        private bool TryMapFromJson(DbLayoutField missingField, string sourceEntity, string targetEntity,
            FlowDocumentItemAction source, Func<DbLayoutField, string> endFieldFormatter, DataflowDocument dataflow)
        {
            string sourcePath = null;
            
            var destinationColumnName = _entityService.GetSourceColumnName(targetEntity, missingField.Name);
            
            if (string.IsNullOrWhiteSpace(destinationColumnName))
                return false;

            sourcePath = destinationColumnName.Contains('.') 
                ? ResolveSourceFieldPath(sourceEntity, destinationColumnName) 
                : destinationColumnName;
            
            dataflow.Maps.Add(new FlowDocumentItemMap
            {
                Start = $"{source.Name}.{sourcePath}",
                End = endFieldFormatter(missingField)
            });

            return true;
        }

        /// <summary>
        /// The map starts at the source's own casing, so a target "CUSTOMERID" matched to source
        /// "CustomerId" maps from "Src.CustomerId".
        /// </summary>
        private bool TryMapCaseVariantField(DbLayoutField missingField, string SourceEntity,
            FlowDocumentItemAction source, Func<DbLayoutField, string> endFieldFormatter, DataflowDocument dataflow)
        {
            var sourceLayout = _copyContext.DataModel.GetDbLayout(SourceEntity);
            var caseVariantField = sourceLayout.DbFields.FirstOrDefault(f =>
                f.Name.Equals(missingField.Name, StringComparison.OrdinalIgnoreCase));

            if (caseVariantField != null)
            {
                dataflow.Maps.Add(new FlowDocumentItemMap
                {
                    Start = $"{source.Name}.{caseVariantField.Name}",
                    End = endFieldFormatter(missingField)
                });
                return true;
            }
            return false;
        }

        /// <summary>
        /// If no path is found the field is left without a map and no error is raised.
        /// </summary>
        private void TryResolveSourceFieldMapping(DbLayoutField missingField, string SourceEntity, string TargetEntity,
            FlowDocumentItemAction source, Func<DbLayoutField, string> endFieldFormatter, DataflowDocument dataflow)
        {
            var sourcePath = ResolveSourceFieldPath(SourceEntity, missingField.Name);

            if (sourcePath != null)
            {
                dataflow.Maps.Add(new FlowDocumentItemMap
                {
                    Start = $"{source.Name}.{sourcePath}",
                    End = endFieldFormatter(missingField)
                });
            }
        }
        
        /// <summary>
        /// For paths of three or more segments, checks whether the second-to-last segment is a
        /// relationship parent alias whose element list pairs the last segment with a child
        /// element. If so, the last two segments are replaced by that child element, reading the
        /// key from the child instead of joining the parent. Example: "A.B.Id" with alias "B"
        /// mapping "Id" to "BId" becomes "A.BId". Paths with fewer than three segments are returned
        /// unchanged.
        /// </summary>
        private string OptimizePath(string childEntity, string path, string[] relationshipAlias)
        {
            if (!path.Contains('.')) return path;
            
            var segments = path.Split('.');
            if (segments.Length < 3) return path;

            var targetField = segments[^1];
            var parentToCheck = segments[^2];
            
            // Takes the first relationship anywhere in the model with this alias, ignoring case.
            var relationship = _copyContext.DataModel.Relationships
                .FirstOrDefault(r => string.Equals(r.ParentAlias, parentToCheck, StringComparison.OrdinalIgnoreCase));
                
            if (relationship == null) return path;
            
            var elementMapping = relationship.Elements
                .FirstOrDefault(e => string.Equals(e.ParentElement, targetField, StringComparison.OrdinalIgnoreCase));
                
            if (elementMapping != null)
            {
                // Both branches produce the same result for three segments, since taking length
                // minus two segments leaves only segments[0].
                var optimizedPath = segments.Length == 3 
                    ? $"{segments[0]}.{elementMapping.ChildElement}"
                    : $"{string.Join(".", segments.Take(segments.Length - 2))}.{elementMapping.ChildElement}";
                
                return optimizedPath;
            }
            return path;
        }

        /// <summary>
        /// With loaded mappings the column name is used as given. Otherwise the parent hierarchy is
        /// searched first and the underscore-prefix split second. Returns null only when neither
        /// finds the field.
        /// </summary>
        private string ResolveSourceFieldPath(string sourceEntity, string sourceColumnName)
        {
            var entityAliases = _copyContext.DataModel.Relationships.Select(item => item.ParentAlias).ToArray();
            var searchField = sourceColumnName;
            
            if (!_entityService.HasMappings)
            {
                searchField = FindFieldInParentHierarchy(sourceEntity, sourceColumnName) 
                              ?? FindFieldByDimensionNamePrefix(sourceEntity, sourceColumnName, entityAliases);
            }
            
            if (searchField == null)
                return null;
            
            return OptimizePath(sourceEntity, searchField, entityAliases);
        }
        
        /// <summary>
        /// Depth-first search upward through relationships where the entity is the child. Each
        /// parent's layout is checked for the field before descending into that parent. Example:
        /// Line has parent alias "Ord"; Order has parent alias "Cust" whose layout holds Region,
        /// which gives "Ord.Cust.Region". The visited set is shared across branches, which stops
        /// cycles and skips entities already searched.
        /// </summary>
        private string FindFieldInParentHierarchy(string entityName, string fieldName, 
            HashSet<string> visitedEntities = null)
        {
            visitedEntities ??= new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (!visitedEntities.Add(entityName))
                return null;

            var parentRelationships = _copyContext.DataModel.Relationships.GetAllForChildAction(entityName);

            foreach (var relationship in parentRelationships)
            {
                var parentLayout = _copyContext.DataModel.GetDbLayout(relationship.ParentActionName);
                
                if (parentLayout.DbFields.Any(f => string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase)))
                {
                    return $"{relationship.ParentAlias}.{fieldName}";
                }

                var nestedPath = FindFieldInParentHierarchy(relationship.ParentActionName, fieldName, visitedEntities);
                if (nestedPath != null)
                {
                    return $"{relationship.ParentAlias}.{nestedPath}";
                }
            }

            return null;
        }
        
        /// <summary>
        /// Applies only to names containing an underscore, such as "Cust_Region". The name is split
        /// into a relationship alias and a field, and then a route to that alias is searched for.
        /// </summary>
        private string FindFieldByDimensionNamePrefix(string childEntity, string fieldName, 
            string[] relationshipAlias, HashSet<string> visitedEntities = null)
        {
            if (string.IsNullOrEmpty(fieldName) || !fieldName.Contains('_'))
                return null;
        
            var (validAlias, remainingField) = FindValidAliasFieldCombination(fieldName, relationshipAlias);
        
            if (validAlias == null || remainingField == null)
                return null;
        
            return FindPathToAlias(childEntity, validAlias, remainingField);
        }
        
        /// <summary>
        /// Tries split points from the last underscore backwards, so longer alias prefixes come
        /// first. "Ship_To_City" tries "Ship_To" with "City" before "Ship" with "To_City". A split
        /// is accepted only when the prefix is a known alias and the first relationship with that
        /// alias has a parent layout containing the remaining field.
        /// </summary>
        private (string alias, string fieldName ) FindValidAliasFieldCombination(string fieldName, string[] relationshipAlias)
        {
            for (var lastUnderscoreIndex = fieldName.LastIndexOf('_'); 
                 lastUnderscoreIndex != -1; 
                 lastUnderscoreIndex = lastUnderscoreIndex > 0 ? fieldName.LastIndexOf('_', lastUnderscoreIndex - 1) : -1)
            {
                var potentialAlias = fieldName[..lastUnderscoreIndex];
                var remainingField = fieldName[(lastUnderscoreIndex + 1)..];
                
                if (relationshipAlias.Contains(potentialAlias, StringComparer.OrdinalIgnoreCase))
                {
                    var relationship = _copyContext.DataModel.Relationships
                        .FirstOrDefault(r => string.Equals(r.ParentAlias, potentialAlias, StringComparison.OrdinalIgnoreCase));
                        
                    if (relationship != null && _copyContext.DataModel.GetDbLayout(relationship.ParentActionName)
                            .DbFields.Any(f => string.Equals(f.Name, remainingField, StringComparison.OrdinalIgnoreCase)))
                    {
                        return (potentialAlias, remainingField);
                    }
                }
            }

            return (null, null);
        }
        
        /// <summary>
        /// Breadth-first search from the start entity through parent relationships, building the
        /// alias chain as it goes. It returns at the first relationship whose alias matches, which
        /// gives the route with the fewest hops, for example "Ord.Cust.City". Returns null when the
        /// alias is unreachable; the visited set keeps cycles from looping.
        /// </summary>
        private string FindPathToAlias(string startEntity, string targetAlias, string fieldName)
        {
            var visitedEntities = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var queue = new Queue<(string Entity, string CurrentPath)>();
            queue.Enqueue((startEntity, string.Empty));

            while (queue.Count > 0)
            {
                var (currentEntity, currentPath) = queue.Dequeue();

                if (!visitedEntities.Add(currentEntity)) continue;

                var relationships = _copyContext.DataModel.Relationships.GetAllForChildAction(currentEntity);
                
                foreach (var rel in relationships)
                {
                    if (string.Equals(rel.ParentAlias, targetAlias, StringComparison.OrdinalIgnoreCase))
                    {
                        return string.IsNullOrEmpty(currentPath) 
                            ? $"{rel.ParentAlias}.{fieldName}" 
                            : $"{currentPath}.{rel.ParentAlias}.{fieldName}";
                    }

                    var nextPath = string.IsNullOrEmpty(currentPath) ? rel.ParentAlias : $"{currentPath}.{rel.ParentAlias}";
                    queue.Enqueue((rel.ParentActionName, nextPath));
                }
            }
            return null;
        }
    }
}
