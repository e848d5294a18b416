using System;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using DataModelDesigner.Interfaces;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Attribute = DataModelDesigner.Interfaces.Attribute;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Static helper over the IDE's open documents; most lookups prefer the selected document and
    /// fall back to the first general data model document, so results follow whichever window has
    /// focus.
    /// </summary>
    public static class DataModelOperationHelper
    {
        /// <summary>
        /// Gets the data model associated with the currently active data model document.
        /// </summary>
        /// <returns>The <see cref="DataModelDocumentBase"/> of the active document, or <c>null</c> if none is open.</returns>
        public static DataModelDocumentBase GetCurrentDataModelDocument()
        {
            // The selected document wins when it is any data model window with a loaded model;
            // otherwise the first general data model window is used.
            if (IdeManager.Instance.SelectedDocument is DocumentWindowDataModelBaseWpf document && document.DataModelDocument != null)
            {
                return document.DataModelDocument;
            }

            // GetDocuments may return null here; the null-conditional keeps this method from
            // throwing in that case.
            var dataModelGeneralDocument = IdeManager.Instance.GetDocuments()
                ?.FirstOrDefault(item => item is DocumentWindowDataModelGeneralWpf);

            return (dataModelGeneralDocument as DocumentWindowDataModelBaseWpf)?.DataModelDocument;
        }

        /// <summary>
        /// Gets all open data model documents.
        /// </summary>
        /// <returns>Array of all open DataModelDocumentBase instances.</returns>
        public static DataModelDocumentBase[] GetAllOpenDataModelDocuments()
        {
            var dataModelDocuments = new List<DataModelDocumentBase>();
            var documents = IdeManager.Instance.GetDocuments();

            if (documents == null)
                return dataModelDocuments.ToArray();

            foreach (var document in documents)
            {
                // Windows whose model is not loaded yet are skipped, so the array can be shorter
                // than the number of data model windows.
                if (document is DocumentWindowDataModelBaseWpf dataModelDocument && 
                    dataModelDocument.DataModelDocument != null)
                {
                    dataModelDocuments.Add(dataModelDocument.DataModelDocument);
                }
            }

            return dataModelDocuments.ToArray();
        }

        /// <summary>
        /// Gets the active data model diagram view from the current document or general document.
        /// </summary>
        /// <returns>The <see cref="DiagramViewDataModelBaseWpf"/>, or <c>null</c> if not available.</returns>
        public static DiagramViewDataModelBaseWpf GetDiagramView()
        {
            if (IdeManager.Instance.SelectedDocument is DocumentWindowDataModelGeneralWpf generalDataModelDocument)
            {
                return generalDataModelDocument.DiagramView as DiagramViewDataModelBaseWpf;
            }

            // GetDocuments may return null here; the null-conditional keeps this method from
            // throwing in that case, as in GetCurrentDataModelDocument.
            var documentWindowDataModelGeneral = IdeManager.Instance.GetDocuments()
                ?.OfType<DocumentWindowDataModelGeneralWpf>()
                .FirstOrDefault();

            return documentWindowDataModelGeneral?.DiagramView as DiagramViewDataModelBaseWpf;
        }

        /// <summary>
        /// Retrieves all currently selected <see cref="DataModelItemDataEntityTable"/> objects
        /// from the active diagram view.
        /// </summary>
        /// <returns>An array of <see cref="DataModelItemDataEntityTable"/> representing selected entity tables.</returns>
        public static DataModelItemDataEntityTable[] GetSelectedEntityTables()
        {
            // Keeps only selected entities whose item data is an entity table, dropping other
            // entity kinds.
            return GetSelectedEntities()
                .Where(action => action.ItemData is DataModelItemDataEntityTable)
                .Select(action => action.ItemData as DataModelItemDataEntityTable)
                .ToArray();
        }

        /// <summary>
        /// Gets the currently selected entities from the active diagram view.
        /// </summary>
        /// <returns>Array of <see cref="FlowDocumentItemAction"/> representing selected entities.</returns>
        public static FlowDocumentItemAction[] GetSelectedEntities()
        {
            var selectedEntities = new List<FlowDocumentItemAction>();

            var diagramViewDataModelBaseWpf = GetDiagramView();
            // No diagram view or an empty selection yields an empty array, never null.
            if (diagramViewDataModelBaseWpf?.Selection == null || diagramViewDataModelBaseWpf.Selection.Count == 0)
            {
                return Array.Empty<FlowDocumentItemAction>();
            }

            var currentDataModelDocument = GetCurrentDataModelDocument();
            if (currentDataModelDocument == null)
            {
                return Array.Empty<FlowDocumentItemAction>();
            }

            foreach (var item in diagramViewDataModelBaseWpf.Selection)
            {
                // Selection can hold diagram nodes or tree nodes; both are reduced to entity
                // actions of the current document.
                if (item is DataModelNodeControl nodeControl)
                {
                    var itemAction = nodeControl.Item;
                    if (itemAction != null && itemAction.IsEntity)
                    {
                        selectedEntities.Add(itemAction);
                    }
                }
                else if (item is IFlowTreeNode flowTreeNode && flowTreeNode.GetItemData() != null)
                {
                    // Tree nodes are resolved by object path in the current document, so nodes
                    // from another document are dropped when their path is absent.
                    if (currentDataModelDocument.Actions.TryGet(flowTreeNode.ObjectPath, out var entity) && entity.IsEntity)
                    {
                        selectedEntities.Add(entity);
                    }
                }
            }

            return selectedEntities.ToArray();
        }

        /// <summary>
        /// Adds the data model file to the current Selmerel project.
        /// </summary>
        /// <param name="dataModelFilePath">Absolute path to the created data model file</param>
        /// <param name="parentFolder">Absolute parent folder path</param>
        public static void AddDataModelToProject(string dataModelFilePath, string parentFolder)
        {
            // Files already in the project are left alone, so calling this twice adds the file
            // only once.
            if (!JaldaLinContext.Client.ProjectController.FileExists(dataModelFilePath))
            {
                // The project root is the folder containing the project file, used as the base for
                // relative parent folders.
                var currentProjectPath = Path.GetDirectoryName(JaldaLinContext.Client.ProjectController.CurrentProjectPath);
                var relativeParentFolder = "";
                
                if (!string.IsNullOrEmpty(parentFolder) && !string.IsNullOrEmpty(currentProjectPath))
                {
                    if (Path.IsPathRooted(parentFolder))
                    {
                        var relativePath = Path.GetRelativePath(currentProjectPath, parentFolder);
                        // Path.GetRelativePath returns "." when the parent folder is the project
                        // root, which is stored as an empty folder, meaning the root.
                        relativeParentFolder = relativePath == "." ? "" : relativePath;
                    }
                    else
                    {
                        // A relative parent folder is taken as already relative to the project
                        // root.
                        relativeParentFolder = parentFolder;
                    }
                }
                
                // An existing file is not replaced; the browser and project are refreshed.
                JaldaLinContext.Client.ProjectController.AddFile(dataModelFilePath,
                    relativeParentFolder,
                    false,
                    "",
                    true,
                    true);
            }
        }

        /// <summary>
        /// Opens the data model file in the Selmerel project
        /// </summary>
        public static void OpenDataModelFile(string filePath)
        {
            try
            {
                // A missing file is ignored, and any error while opening is swallowed, so a failed
                // open gives no feedback.
                if (FilePath.FileExists(filePath))
                {
                    IdeManager.Instance.CreateFileDocumentAndOpen(filePath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Validates if a filter expression contains unsupported operators (Like, In).
        /// Throws an ArgumentException if unsupported operators are detected.
        /// Use LearnCreatingFilterExpression method to learn about supported filter operations and correctly create filter expressions.
        /// </summary>
        /// <param name="filterExpression">The filter expression to validate</param>
        /// <exception cref="ArgumentException">Thrown when unsupported operators are detected</exception>
        public static void ValidateFilterExpression(string filterExpression)
        {
            if (string.IsNullOrWhiteSpace(filterExpression))
                return;

            // Word boundaries keep names such as Likes or Index from matching; In needs a
            // following parenthesis so a field called In still passes.
            var unsupportedOperators = new Dictionary<string, string>
            {
                { @"\bLike\b", "Like operator" },
                { @"\bIn\b\s*\(", "In operator" }
            };

            foreach (var opGroup in unsupportedOperators)
            {
                // Matching ignores case, so like and LIKE are rejected too; a field named Like is
                // also rejected.
                if (Regex.IsMatch(filterExpression, opGroup.Key, RegexOptions.IgnoreCase))
                {
                    throw new ArgumentException($"Invalid filter expression. {opGroup.Value} is not supported. " +
                        "Use LearnCreatingFilterExpression method to correctly create filter expressions.");
                }
            }
        }

        /// <summary>
        /// Converts a string to <see cref="DataModelEntityType"/>, defaulting to Class.
        /// </summary>
        /// <param name="typeString">String representation of the entity type</param>
        /// <returns>The corresponding <see cref="DataModelEntityType"/> or <see cref="DataModelEntityType.Class"/> if invalid.</returns>
        public static DataModelEntityType GetEntityType(string typeString)
        {
            // Parsing ignores case, and any unknown, null or empty string becomes Class.
            if (Enum.TryParse<DataModelEntityType>(typeString, true, out var result))
            {
                return result;
            }
            return DataModelEntityType.Class;
        }

        /// <summary>
        /// Parses a string into a <see cref="DataType"/>, defaulting to String.
        /// </summary>
        /// <param name="dataTypeString">String representation of the data type</param>
        /// <returns>The corresponding <see cref="DataType"/> or <see cref="DataType.String"/> if invalid.</returns>
        public static DataType ParseDataType(string dataTypeString)
        {
            // Parsing ignores case, and unknown, null or empty strings become String.
            if (Enum.TryParse<DataType>(dataTypeString, true, out var result))
            {
                return result;
            }
            return DataType.String;
        }

        /// <summary>
        /// Checks whether the specified <see cref="FlowDocumentItemRelationship"/>
        /// matches the provided filter expression.
        /// </summary>
        /// <param name="relationship">The relationship to evaluate.</param>
        /// <param name="filterExpression">The filter expression to apply.</param>
        /// <returns>
        /// <c>true</c> if the relationship satisfies the filter expression or if the filter is empty; otherwise, <c>false</c>.
        /// </returns>
        public static bool MatchesFilter(FlowDocumentItemRelationship relationship, string filterExpression)
        {
            if (!string.IsNullOrEmpty(filterExpression))
            {
                ValidateFilterExpression(filterExpression);

                // Only a DataModelDocument can back a DataModelBulkFilter; any other document
                // type, or no document, makes every relationship match rather than none.
                var currentDocument = GetCurrentDataModelDocument() as DataModelDocument;
                if (currentDocument != null)
                {
                    var bulkFilter = new DataModelBulkFilter(filterExpression, currentDocument);
                    // The filter is evaluated against the whole document on every call, so
                    // filtering N relationships this way rebuilds the filter N times.
                    return bulkFilter.ApplyRelationshipFilter().Any(p =>
                        string.Equals(p.ParentEntityName, relationship.ParentActionName, StringComparison.OrdinalIgnoreCase) &&
                        string.Equals(p.ChildEntityName, relationship.ChildActionName, StringComparison.OrdinalIgnoreCase));
                }
            }
            // An empty filter, or a document that cannot be filtered, counts as a match, so
            // callers never lose items just because filtering was impossible.
            return true;
        }

        /// <summary>
        /// Checks whether the specified <see cref="FlowDocumentItemRelationship"/>
        /// matches the provided filter expression using the specified document context.
        /// </summary>
        public static bool MatchesFilter(FlowDocumentItemRelationship relationship, string filterExpression, DataModelDocumentBase documentContext)
        {
            if (!string.IsNullOrEmpty(filterExpression))
            {
                ValidateFilterExpression(filterExpression);

                // The document is taken as passed, not from the active window, so this overload
                // gives stable results when several models are open.
                if (documentContext is DataModelDocument currentDocument)
                {
                    var bulkFilter = new DataModelBulkFilter(filterExpression, currentDocument);
                    return bulkFilter.ApplyRelationshipFilter().Any(p =>
                        string.Equals(p.ParentEntityName, relationship.ParentActionName, StringComparison.OrdinalIgnoreCase) &&
                        string.Equals(p.ChildEntityName, relationship.ChildActionName, StringComparison.OrdinalIgnoreCase));
                }
            }
            return true;
        }

        /// <summary>
        /// Checks whether the specified <see cref="DataModelItemDataEntityTable"/>
        /// matches the provided filter expression.
        /// </summary>
        /// <param name="entity">The entity to evaluate.</param>
        /// <param name="filterExpression">The filter expression to apply.</param>
        /// <returns>
        /// <c>true</c> if the entity satisfies the filter expression or if the filter is empty; otherwise, <c>false</c>.
        /// </returns>
        public static bool MatchesFilter(DataModelItemDataEntityTable entity, string filterExpression)
        {
            if (!string.IsNullOrEmpty(filterExpression))
            {
                ValidateFilterExpression(filterExpression);

                var currentDocument = GetCurrentDataModelDocument() as DataModelDocument;
                if (currentDocument != null)
                {
                    var bulkFilter = new DataModelBulkFilter(filterExpression, currentDocument);
                    // The filter yields entity and field pairs; an entity matches when any of its
                    // fields survives the filter, compared by logical name ignoring case.
                    var filteredEntityNames = bulkFilter.ApplyFilter().ToHashSet();

                    return filteredEntityNames.Any(p => string.Equals(p.EntityName, entity.Name, StringComparison.OrdinalIgnoreCase));
                }
            }
            return true;
        }

        /// <summary>
        /// Checks whether the specified <see cref="DataModelItemDataEntityTable"/>
        /// matches the provided filter expression using the specified document context.
        /// </summary>
        public static bool MatchesFilter(DataModelItemDataEntityTable entity, string filterExpression, DataModelDocumentBase documentContext)
        {
            if (!string.IsNullOrEmpty(filterExpression))
            {
                ValidateFilterExpression(filterExpression);

                if (documentContext is DataModelDocument currentDocument)
                {
                    var bulkFilter = new DataModelBulkFilter(filterExpression, currentDocument);
                    var filteredEntityNames = bulkFilter.ApplyFilter().ToHashSet();

                    return filteredEntityNames.Any(p => string.Equals(p.EntityName, entity.Name, StringComparison.OrdinalIgnoreCase));
                }
            }
            return true;
        }

        /// <summary>
        /// Converts a <see cref="DataModelItemDataEntityTable"/> to the simplified
        /// <see cref="Entity"/> interface.
        /// </summary>
        /// <param name="entityData">The entity data to convert.</param>
        /// <param name="useLogicalNames">If true, returns logical names; otherwise physical names.</param>
        /// <returns>An interface <see cref="Entity"/> representing the entity.</returns>
        public static DataModelDesigner.Interfaces.Entity ConvertToInterfaceEntity(DataModelItemDataEntityTable entityData, bool useLogicalNames = true)
        {
            var currentDocument = GetCurrentDataModelDocument();
            var relationships = new List<DataModelDesigner.Interfaces.Relationship>();

            if (currentDocument != null)
            {
                // Only relationships where this entity is the child are collected, so each
                // relationship appears once, on its child entity.
                var allRelationships = currentDocument.Relationships.Where(r =>
                    string.Equals(r.ChildActionName, entityData.Name, StringComparison.OrdinalIgnoreCase));

                relationships.AddRange(allRelationships.Select(ConvertToInterfaceRelationship));
            }

            return new DataModelDesigner.Interfaces.Entity
            {
                Name = useLogicalNames ? entityData.Name : entityData.TableInfo.Name,
                Type = entityData.EntityType.ToString(),
                Description = entityData.Definition,
                Schema = entityData.TableInfo.Schema,
                Attributes = entityData.DbLayout.Fields.OfType<DbLayoutField>().Select(field => new DataModelDesigner.Interfaces.Attribute
                {
                    Name = useLogicalNames ? field.Name : field.ColumnName,
                    DataType = field.DataType.ToString(),
                    Length = field.Length,
                    Scale = field.DecimalLength,
                    IsPrimaryKey = field.IsPrimaryKey,
                    IsForeignKey = field.IsForeignKey,
                    IsNullable = field.AllowsNull,
                    Description = field.Description
                }).ToArray(),
                Relationships = relationships.ToArray()
            };
        }

        /// <summary>
        /// Converts a <see cref="DataModelItemDataEntityTable"/> to the simplified
        /// <see cref="Entity"/> interface using the specified document context.
        /// </summary>
        public static DataModelDesigner.Interfaces.Entity ConvertToInterfaceEntity(DataModelItemDataEntityTable entityData, bool useLogicalNames, DataModelDocumentBase documentContext)
        {
            var relationships = new List<DataModelDesigner.Interfaces.Relationship>();

            // A null context leaves Relationships as an empty array instead of falling back to the
            // active document, unlike the overload without a context.
            if (documentContext != null)
            {
                var allRelationships = documentContext.Relationships.Where(r =>
                    string.Equals(r.ChildActionName, entityData.Name, StringComparison.OrdinalIgnoreCase));

                relationships.AddRange(allRelationships.Select(ConvertToInterfaceRelationship));
            }

            return new DataModelDesigner.Interfaces.Entity
            {
                Name = useLogicalNames ? entityData.Name : entityData.TableInfo.Name,
                Type = entityData.EntityType.ToString(),
                Description = entityData.Definition,
                Schema = entityData.TableInfo.Schema,
                Attributes = entityData.DbLayout.Fields.OfType<DbLayoutField>().Select(field => new DataModelDesigner.Interfaces.Attribute
                {
                    Name = useLogicalNames ? field.Name : field.ColumnName,
                    DataType = field.DataType.ToString(),
                    Length = field.Length,
                    Scale = field.DecimalLength,
                    IsPrimaryKey = field.IsPrimaryKey,
                    IsForeignKey = field.IsForeignKey,
                    IsNullable = field.AllowsNull,
                    Description = field.Description
                }).ToArray(),
                Relationships = relationships.ToArray()
            };
        }

        /// <summary>
        /// Gets filtered attributes from an entity based on the provided filter expression.
        /// </summary>
        /// <param name="attributeFilterExpression">The filter expression to apply.</param>
        /// <param name="entityName">The name of the entity.</param>
        /// <returns>List of filtered attribute names.</returns>
        public static List<string> GetFilteredAttributes(string attributeFilterExpression, string entityName)
        {
            try
            {
                var dataModelDocumentBase = GetCurrentDataModelDocument();
                if (dataModelDocumentBase == null || !dataModelDocumentBase.Actions.Contains(entityName))
                {
                    return new List<string>();
                }

                // The cast assumes the named action holds an entity table; any other item data
                // throws and is turned into an empty list by the catch below.
                var dataModelItemDataEntityTable = (DataModelItemDataEntityTable)dataModelDocumentBase.Actions[entityName].ItemData;

                if (string.IsNullOrEmpty(attributeFilterExpression))
                {
                    // No filter returns every field name of the entity, in layout order.
                    return dataModelItemDataEntityTable.DbFields.Select(field => field.Name).ToList();
                }

                var currentDocument = dataModelDocumentBase as DataModelDocument;
                if (currentDocument != null)
                {
                    var bulkFilter = new DataModelBulkFilter(attributeFilterExpression, currentDocument);
                    var filteredFields = bulkFilter.ApplyFilter()
                        .Where(p => p.EntityName == entityName)
                        .Select(p => p.FieldName);

                    // Distinct drops repeated field names when the filter yields the same field
                    // more than once.
                    return filteredFields.Distinct().ToList();
                }

                // When the document cannot be filtered, all fields are returned, so an unsupported
                // document type behaves like an empty filter.
                return dataModelItemDataEntityTable.DbFields.Select(field => field.Name).ToList();
            }
            catch (Exception)
            {
                // Any failure, including an invalid filter expression from validation inside the
                // filter, yields an empty list instead of an exception.
                return new List<string>();
            }
        }

        /// <summary>
        /// Gets filtered relationships based on the provided filter expression.
        /// </summary>
        /// <param name="filterExpression">The filter expression to apply.</param>
        /// <returns>List of filtered relationships.</returns>
        public static List<FlowDocumentItemRelationship> GetFilteredRelationships(string filterExpression)
        {
            var documentBase = GetCurrentDataModelDocument();
            
            if (documentBase == null)
                return new List<FlowDocumentItemRelationship>();

            var allRelationships = documentBase.Relationships.ToList();

            if (string.IsNullOrEmpty(filterExpression))
                return allRelationships;
            
            // Only a DataModelDocument can be filtered; other document types return all
            // relationships unfiltered.
            if (documentBase is DataModelDocument)
            {
                return allRelationships.Where(r => MatchesFilter(r,filterExpression)).ToList();
            }
            else
            {
                return documentBase.Relationships.ToList();
            }
        }

        /// <summary>
        /// Converts an interface <see cref="Attribute"/> to a <see cref="DbLayoutField"/>
        /// for adding to a data model entity.
        /// </summary>
        /// <param name="attribute">The attribute from the interface.</param>
        /// <param name="dbProvider">The database provider for generating type names.</param>
        /// <returns>A <see cref="DbLayoutField"/> representing the attribute.</returns>
        public static DbLayoutField ConvertAttributeToField(DataModelDesigner.Interfaces.Attribute attribute, IDbProvider dbProvider)
        {
            // Length, scale, nullability and foreign key flags from the attribute are not copied,
            // so the new field keeps its defaults for them.
            var field = new DbLayoutField
            {
                Name = attribute.Name,
                DataType = ParseDataType(attribute.DataType),
                IsPrimaryKey = attribute.IsPrimaryKey,
                Description = attribute.Description
            };

            // CoreDbType takes the first compatible core type; if a data type has none, First
            // throws.
            field.CoreDbType = field.DataType.GetCompatibleCoreDbTypes().First();
            // CoreDbType is set first because the provider derives the database type name from the
            // field.
            field.DbDataTypeName = dbProvider.GetDatabaseTypeName(field);
            
            return field;
        }

        /// <summary>
        /// Applies modifications to an existing <see cref="DbLayoutField"/>
        /// based on the provided <see cref="AttributeModification"/>.
        /// </summary>
        /// <param name="field">The field to modify.</param>
        /// <param name="modification">The modification instructions.</param>
        public static void ApplyAttributeModifications(DbLayoutField field, AttributeModification modification)
        {
            if (!string.IsNullOrEmpty(modification.NewDataType))
            {
                var newDataType = ParseDataType(modification.NewDataType);
                // The core type is reset only when the data type actually changes, so a field's
                // chosen core type survives a repeated identical request.
                if (field.DataType != newDataType)
                {
                    // DbDataTypeName is not recomputed here, so it can still name the previous
                    // type after a data type change.
                    field.DataType = newDataType;
                    field.CoreDbType = field.DataType.GetCompatibleCoreDbTypes().First();
                }
            }

            if (modification.NewLength.HasValue)
            {
                field.Length = modification.NewLength.Value;
            }

            if (modification.NewScale.HasValue)
            {
                field.DecimalLength = modification.NewScale.Value;
            }

            if (modification.SetAsPrimaryKey.HasValue)
            {
                field.IsPrimaryKey = modification.SetAsPrimaryKey.Value;
            }

            if (modification.IsNullable.HasValue)
            {
                field.AllowsNull = modification.IsNullable.Value;
            }
        }

        /// <summary>
        /// Converts a <see cref="FlowDocumentItemRelationship"/> to the simplified
        /// <see cref="Relationship"/> interface.
        /// </summary>
        /// <param name="rel">The relationship to convert.</param>
        /// <returns>An interface <see cref="Relationship"/> representing the relationship.</returns>
        public static DataModelDesigner.Interfaces.Relationship ConvertToInterfaceRelationship(FlowDocumentItemRelationship rel)
        {
            var interfaceRel = new DataModelDesigner.Interfaces.Relationship
            {
                ParentEntity = rel.ParentActionName,
                ChildEntity = rel.ChildActionName,
                IsIdentifying = rel.RelationshipType == RelationshipType.ReferenceTo,
                Description = rel.Description,
                ParentAlias = rel.ParentAlias
            };

            if (rel.Elements.Any())
            {
                interfaceRel.FieldMappings = rel.Elements.Select(element => new DataModelDesigner.Interfaces.FieldMapping
                {
                    ParentFieldName = element.ParentElement,
                    ChildFieldName = element.ChildElement
                }).ToArray();
            }
            else
            {
                // An empty array rather than null keeps FieldMappings safe to enumerate for
                // relationships without elements.
                interfaceRel.FieldMappings = new DataModelDesigner.Interfaces.FieldMapping[0];
            }

            return interfaceRel;
        }

        /// <summary>
        /// Creates a database relationship from the provided parameters.
        /// </summary>
        /// <param name="parentEntityName">The name of the parent entity.</param>
        /// <param name="childEntityName">The name of the child entity.</param>
        /// <param name="fieldMappings">The field mappings for the relationship.</param>
        /// <param name="relationshipType">The type of relationship.</param>
        /// <param name="parentAlias">Optional parent alias.</param>
        /// <returns>The created database relationship.</returns>
        public static DbRelationship CreateRelationship(string parentEntityName, string childEntityName, FieldMapping[] fieldMappings, RelationshipType relationshipType = default, string parentAlias = null)
        {
            // Object and table names are both set to the entity names, so logical and physical
            // names of the two ends are assumed equal.
            var dbRelationship = new DbRelationship
            {
                ParentObjectName = parentEntityName,
                ChildObjectName = childEntityName,
                ParentTableName = parentEntityName,
                ChildTableName = childEntityName,
                RelationshipType = relationshipType
            };

            // An empty alias leaves ParentAlias at its default rather than setting it to an empty
            // string.
            if (!string.IsNullOrEmpty(parentAlias))
            {
                dbRelationship.ParentAlias = parentAlias;
            }

            // A null fieldMappings throws here; an empty array gives a relationship with no
            // fields.
            foreach (var fieldMapping in fieldMappings)
            {
                dbRelationship.Fields.Add(new DbRelationshipField
                {
                    ParentElementName = fieldMapping.ParentFieldName,
                    ChildElementName = fieldMapping.ChildFieldName,
                    ParentColumnName = fieldMapping.ParentFieldName,
                    ChildColumnName = fieldMapping.ChildFieldName
                });
            }

            return dbRelationship;
        }

        /// <summary>
        /// Adds a relationship to the data model document, suppressing exceptions.
        /// </summary>
        /// <param name="dataModelDocument">The data model document to add the relationship to.</param>
        /// <param name="relationship">The relationship to add.</param>
        public static void AddRelationshipSuppressException(DataModelDocumentBase dataModelDocument, DbRelationship relationship)
        {
            try
            {
                // Any failure, such as a duplicate or invalid relationship, is swallowed, so
                // callers cannot tell whether it was added.
                var flowDocumentItemRelationship = new FlowDocumentItemRelationship(relationship);
                dataModelDocument.AddRelationship(flowDocumentItemRelationship);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads a <see cref="DataModelDocumentBase"/> from a file path, suppressing any exceptions.
        /// </summary>
        /// <param name="filePath">The path to the data model file.</param>
        /// <returns>The loaded <see cref="DataModelDocumentBase"/>, or null if loading fails.</returns>
        public static DataModelDocumentBase LoadDataModelDocument(string filePath)
        {
            try
            {
                // A missing or empty path returns null, the same result as a load failure.
                if (string.IsNullOrEmpty(filePath) || !FilePath.FileExists(filePath))
                {
                    return null;
                }

                // Load the document and cast it to DataModelDocumentBase
                return DataModelDocument.Load(filePath) as DataModelDocumentBase;
            }
            catch
            {
                return null;
            }
        }
    }
}
