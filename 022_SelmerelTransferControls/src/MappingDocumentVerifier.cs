/*
 * Checks a data model mapping document against the source and target data models it points to, and
 * collects the results as error, warning, information and verification messages. RunVerify drives
 * the checks in a fixed order: model paths, model loading, the Migration source system key, entity
 * mappings, field mappings, and then deployment notices. The two loaded models are kept in fields,
 * and every later check reads them. When any error is found, the final list keeps only error-level
 * messages; when nothing at all was reported, it holds a single success message.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Each check adds a message keyed by a context name. Document-level findings use an empty
    /// context; others use a target entity name, or "SourceEntity.FieldName" for source-side type
    /// mismatches.
    /// </summary>
    public class MappingDocumentVerifier : Verifier
    {
        /// <summary>
        /// These constants are compared with EntityMapping.MappingType using ==, which is an exact,
        /// case-sensitive match. "Expression" and "SystemColumn" are compared as inline literals
        /// instead. Any other mapping type value receives no field-level checks.
        /// </summary>
        private const string DIRECT_MAPPING_TYPE = "Direct";
        private const string LOOKUP_MAPPING_TYPE = "Lookup";
        private const string SYSTEM_LOOKUP_MAPPING_TYPE = "SystemLookup";
        /// <summary>
        /// Supplied once in the constructor and never replaced. It holds the model paths, use case,
        /// source system key and entity mapping groups that every check reads.
        /// </summary>
        private readonly DataModelMappingDocument _mappingDocument;
        /// <summary>
        /// Stays null until VerifyModelsExist loads it. Any check that runs before a successful
        /// load would have no model to read, which is why RunVerify returns early when loading
        /// fails.
        /// </summary>
        private DataModelDocument _sourceModel;
        /// <summary>
        /// Loaded together with the source model. The target model supplies the entities to cover,
        /// the fields that must be mapped, the lookup entities, the date dimension relationships
        /// and the source system field.
        /// </summary>
        private DataModelDocument _targetModel;

        /// <summary>
        /// Rejects a null document at once, so every later method can read _mappingDocument without
        /// checking it.
        /// </summary>
        public MappingDocumentVerifier(DataModelMappingDocument document)
        {
            _mappingDocument = document ?? throw new ArgumentNullException(nameof(document));
        }

        /// <summary>
        /// Records a message at error severity. Any error also triggers the filtering step at the
        /// end of RunVerify.
        /// </summary>
        private void AddError(VerificationContext context, string contextName, string message)
        {
            context.Messages.Add(contextName, message, MessageType.Error);
        }

        /// <summary>
        /// Records a message at warning severity. Warnings are removed from the final list when any
        /// error exists.
        /// </summary>
        private void AddWarning(VerificationContext context, string contextName, string message)
        {
            context.Messages.Add(contextName, message, MessageType.Warning);
        }

        /// <summary>
        /// Makes the severity, context, message and item name columns of the messages control
        /// visible, so all four are shown for this verifier.
        /// </summary>
        protected override void BuildGrid()
        {
            _verificationMessagesControl.columnSeverity.Visibility = Visibility.Visible;
            _verificationMessagesControl.columnContext.Visibility = Visibility.Visible;
            _verificationMessagesControl.columnMessage.Visibility = Visibility.Visible;
            _verificationMessagesControl.columnItemName.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Runs every check against a fresh context and returns its message collection. Returning
        /// early after a path or load failure keeps later steps from using models that were never
        /// loaded.
        /// </summary>
        protected override object RunVerify()
        {
            var context = new VerificationContext();

            // Both paths are checked before returning, so a document missing both paths reports
            // two errors.
            if (!VerifyModelPathsProvided(context))
            {
                return context.Messages;
            }

            // On a load failure only the path errors and the load error are returned; no mapping
            // checks run.
            if (!VerifyModelsExist(context))
            {
                return context.Messages;
            }

            // Does nothing unless the use case is Migration, so other use cases never receive
            // source system key messages.
            VerifySourceSystemKey(context);

            // The returned names are target entities whose mapping is already known to be broken,
            // so VerifyFieldMappings can skip them instead of repeating the same problem field by
            // field.
            var entitiesWithErrors = VerifyEntityMappings(context);
            // Field checks need the same entity-to-group matching as above and depend on the set
            // just built.
            VerifyFieldMappings(context, entitiesWithErrors);

            // Add deployment warnings
            AddDeploymentWarnings(context);

            // Deployment notices were added just before this filter, so they disappear whenever an
            // error exists. Example: two errors, one warning and two verification notices leave
            // only the two errors.
            if (context.Messages.Any(m => m.MessageType == MessageType.Error))
            {
                // Keeps every message whose type is not Warning, Information or Verification. In
                // practice that means the errors.
                var nonErrorMessages = context.Messages.Where(m =>
                    m.MessageType != MessageType.Warning &&
                    m.MessageType != MessageType.Information &&
                    m.MessageType != MessageType.Verification).ToList();

                context.Messages.Clear();
                context.Messages.AddRange(nonErrorMessages, false);
            }

            // Runs after the filter. When only warnings or notices exist, the list is not empty,
            // so no success message is added.
            if (!context.Messages.Any())
            {
                context.Messages.Add(string.Empty, "Verification successful - no errors found", MessageType.Information);
            }

            return context.Messages;
        }

        /// <summary>
        /// Walks every target entity, except date dimensions and actions whose data is not an
        /// entity table, and matches it to a mapping group by target entity name. It returns the
        /// names of entities that received an error here.
        /// </summary>
        private HashSet<string> VerifyEntityMappings(VerificationContext context)
        {
            var entitiesWithErrors = new HashSet<string>();

            foreach (var targetAction in _targetModel.Actions.Where(a => a.IsEntity).ToList())
            {
                if (targetAction.ItemData is not DataModelItemDataEntityTable targetEntity) continue;
                // Date dimension entities are exempt both here and in VerifyFieldMappings. Their
                // data is not expected to come from the source mapping.
                if (ShouldIgnoreEntity(targetEntity)) continue;

                // Takes the first group naming this target entity. Any later duplicate group for
                // the same name is never examined.
                var mappingGroup = _mappingDocument.EntityMappingGroups.FirstOrDefault(g => g.TargetEntity == targetAction.Name);

                // A missing group and a group without a source entity are treated the same way: as
                // an unmapped entity.
                if (mappingGroup?.SourceEntity == null)
                {
                    // Only fact and dimension entities make an unmapped entity an error and mark
                    // it as broken. Other entity types get a warning and stay eligible for field
                    // checks, where they are later skipped because no source entity resolves.
                    if (targetEntity.EntityType == DataModelEntityType.Fact || targetEntity.EntityType == DataModelEntityType.Dimension)
                    {
                        var entityType = targetEntity.EntityType == DataModelEntityType.Fact ? "Fact" : "Dimension";
                        context.Messages.Add(targetAction.Name,
                            $"{entityType} entity '{targetAction.Name}' is not mapped",
                            MessageType.Error);
                        entitiesWithErrors.Add(targetAction.Name);
                    }
                    else
                    {
                        context.Messages.Add(targetAction.Name,
                            $"Target entity '{targetAction.Name}' is not mapped",
                            MessageType.Warning);
                    }
                    continue;
                }

                // A source entity is found only if the source model action is an entity and its
                // name matches exactly.
                var sourceEntity = _sourceModel.Actions.FirstOrDefault(a =>
                    a.IsEntity && a.Name == mappingGroup.SourceEntity);

                // Only a non-empty source entity name that fails to resolve is reported, and that
                // entity is then excluded from the field checks.
                if (sourceEntity == null && !string.IsNullOrEmpty(mappingGroup.SourceEntity))
                {
                    context.Messages.Add(targetAction.Name,
                        $"Source entity '{mappingGroup.SourceEntity}' specified in mapping does not exist in source model",
                        MessageType.Error);
                    entitiesWithErrors.Add(targetAction.Name);
                    continue;
                }
            }

            return entitiesWithErrors;
        }

        /// <summary>
        /// Returns true only when both source and target model paths are non-empty. Each missing
        /// path adds its own error.
        /// </summary>
        private bool VerifyModelPathsProvided(VerificationContext context)
        {
            var hasErrors = false;

            if (string.IsNullOrEmpty(_mappingDocument.SourceDataModelPath))
            {
                AddError(context, string.Empty, "Source model path is not provided");
                hasErrors = true;
            }

            if (string.IsNullOrEmpty(_mappingDocument.TargetDataModelPath))
            {
                AddError(context, string.Empty, "Target model path is not provided");
                hasErrors = true;
            }

            return !hasErrors;
        }

        /// <summary>
        /// Loads both models from their XML files with one persister. Any exception is turned into
        /// a single error whose text includes the exception message, and the method returns false.
        /// </summary>
        private bool VerifyModelsExist(VerificationContext context)
        {
            try
            {
                var persister = new DataModelDocumentPersister(null, false);

                // If loading the target file throws, _sourceModel stays assigned, but RunVerify
                // stops anyway because this method returns false.
                _sourceModel = persister.LoadXmlFromFile(_mappingDocument.SourceDataModelPath);
                _targetModel = persister.LoadXmlFromFile(_mappingDocument.TargetDataModelPath);

                return true;
            }
            catch (Exception ex)
            {
                AddError(context, string.Empty, "Failed to load models: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Applies only to the Migration use case. It requires a non-blank source system key and a
        /// target field with the SourceSystem role, and it checks that the key value converts to
        /// that field's system type.
        /// </summary>
        private void VerifySourceSystemKey(VerificationContext context)
        {
            if (_mappingDocument.UseCase != MappingUseCase.Migration)
                return;

            if (string.IsNullOrWhiteSpace(_mappingDocument.SourceSystemKey))
            {
                AddError(context, string.Empty,
                    "Source System Key is required for Migration use case but is not specified");
                return;
            }

            DbLayoutField sourceSystemField = null;
            string sourceSystemFieldEntityName = null;

            // Entities are scanned in the target model's order, and the search stops at the first
            // field with the SourceSystem role. If several entities have one, only the first is
            // used.
            if (_targetModel?.Actions != null)
            {
                foreach (var action in _targetModel.Actions.Where(a => a.IsEntity))
                {
                    if (action.ItemData is DataModelItemDataEntityTable entityTable &&
                        entityTable.Layout?.Fields != null)
                    {
                        var field = entityTable.Layout.Fields.Cast<DbLayoutField>()
                            .FirstOrDefault(f => f.DataModelRole == DataModelFieldRole.SourceSystem);

                        if (field != null)
                        {
                            sourceSystemField = field;
                            sourceSystemFieldEntityName = action.Name;
                            break;
                        }
                    }
                }
            }

            // Reaching this point with no field means no target entity table has a field in the
            // SourceSystem role.
            if (sourceSystemField == null)
            {
                AddError(context, string.Empty,
                    "No Source System field found in target model. Source System field is required for Migration use case.");
                return;
            }

            try
            {
                // The key is tested as text against the CLR type that the field's data type maps
                // to. If the key is incompatible, the error is attached to the entity that owns
                // the field.
                if (!ValueConverter.IsValueValidForType(_mappingDocument.SourceSystemKey,
                        sourceSystemField.DataType.GetSystemType(), false))
                {
                    AddError(context, sourceSystemFieldEntityName ?? string.Empty,
                        $"Source System Key value '{_mappingDocument.SourceSystemKey}' is not compatible with " +
                        $"Source System field '{sourceSystemField.Name}' data type ({sourceSystemField.DataType})");
                }
            }
            catch (System.Exception ex)
            {
                // An exception during type mapping or conversion is reported as an error rather
                // than stopping the verification.
                AddError(context, sourceSystemFieldEntityName ?? string.Empty,
                    $"Failed to validate Source System Key compatibility: {ex.Message}");
            }
        }

        /// <summary>
        /// Only date dimension tables are ignored. The test is a type check, so any subtype of
        /// DataModelItemDataDateDimension is ignored as well.
        /// </summary>
        private bool ShouldIgnoreEntity(DataModelItemDataEntityTable entity)
        {
            return entity is DataModelItemDataDateDimension;
        }

        /// <summary>
        /// Returns true when some target relationship has this fact entity as its child, a date
        /// dimension as its parent, and an element whose child element is the given field name.
        /// </summary>
        private bool IsFieldRelatedToDateDimension(string factEntityName, string fieldName)
        {
            foreach (var relationship in _targetModel.Relationships.Where(r => r.ChildActionName == factEntityName))
            {
                var parentEntity = _targetModel.Actions.FirstOrDefault(a => a.Name == relationship.ParentActionName);

                if (parentEntity?.ItemData is DataModelItemDataEntityTable parentTable &&
                    parentTable is DataModelItemDataDateDimension)
                {
                    if (relationship.Elements.Any(e => e.ChildElement == fieldName))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// For each target entity that has a group, a resolvable source entity and no entity-level
        /// error, every non-system-generated target field must be mapped. Each mapping is checked
        /// according to its type, and a duplicate-source check runs once per entity afterwards.
        /// </summary>
        private void VerifyFieldMappings(VerificationContext context, HashSet<string> entitiesWithErrors)
        {
            var targetActions = _targetModel.Actions.Where(a => a.IsEntity).ToList();

            foreach (var targetAction in targetActions)
            {
                if (targetAction.ItemData is not DataModelItemDataEntityTable targetEntity) continue;
                if (ShouldIgnoreEntity(targetEntity)) continue;
                if (entitiesWithErrors.Contains(targetAction.Name)) continue;

                // System-generated fields are left out, so they never need a mapping.
                var targetFields = targetEntity.Layout.Fields.Cast<DbLayoutField>()
                    .Where(f => !f.IsSystemGenerated).ToList();

                var mappingGroup = _mappingDocument.EntityMappingGroups.FirstOrDefault(g => g.TargetEntity == targetAction.Name);

                // Unmapped entities were already reported by VerifyEntityMappings.
                if (mappingGroup == null) continue;

                var sourceEntityAction = _sourceModel.Actions.FirstOrDefault(a =>
                    a.IsEntity && a.Name == mappingGroup.SourceEntity);

                // An unresolved source entity was either reported already or had no name, so field
                // checks would add nothing useful.
                if (sourceEntityAction == null) continue;

                foreach (var targetField in targetFields)
                {
                    // Matches the mapping by exact target column name and takes the first match
                    // only.
                    var mapping = mappingGroup.EntityMappings.FirstOrDefault(m => m.TargetColumn == targetField.Name);

                    if (mapping == null)
                    {
                        // Nullability sets the severity. An unmapped field that allows nulls is a
                        // warning; one that does not is an error.
                        var messageType = targetField.AllowsNull ? MessageType.Warning : MessageType.Error;
                        var nullableStatus = targetField.AllowsNull ? "nullable" : "not null";
                        context.Messages.Add(targetAction.Name,
                            $"Target field '{targetField.Name}' in entity '{targetAction.Name}' is not mapped " +
                            $"(field is {nullableStatus})",
                            messageType);
                        continue;
                    }

                    // A direct mapping reads only SourceColumn[0]. Any further entries are ignored
                    // here, though the duplicate check counts them.
                    if (mapping.MappingType == DIRECT_MAPPING_TYPE)
                    {
                        if (mapping.SourceColumn == null ||
                            mapping.SourceColumn.Length == 0 ||
                            mapping.SourceColumn[0].Length == 0)
                        {
                            var messageType = targetField.AllowsNull ? MessageType.Warning : MessageType.Error;
                            var nullableStatus = targetField.AllowsNull ? "nullable" : "not null";
                            context.Messages.Add(targetAction.Name,
                                $"Direct mapping for field '{targetField.Name}' in entity '{targetAction.Name}' " +
                                $"has no source column specified (field is {nullableStatus})",
                                messageType);
                            continue;
                        }

                        var sourceAction = _sourceModel.Actions.FirstOrDefault(a =>
                            a.IsEntity && a.Name == mappingGroup.SourceEntity);

                        if (sourceAction == null) continue;

                        if (sourceAction.ItemData is not DataModelItemDataEntityTable targetSourceEntity) continue;

                        // Example: "Customer.Code" resolves through the source relationship whose
                        // parent alias is "Customer", while "Code" is looked up directly in the
                        // source entity.
                        var sourceField = FindSourceFieldByAlias(mapping.SourceColumn[0], targetSourceEntity, mappingGroup.SourceEntity);

                        // For a fact field tied to a date dimension, the date check replaces the
                        // plain type equality check. So a Date source field mapped to such a field
                        // is accepted without comparing it to the target type.
                        if (targetEntity.EntityType == DataModelEntityType.Fact &&
                            IsFieldRelatedToDateDimension(targetAction.Name, targetField.Name))
                        {
                            VerifyFactDateFields(context, targetAction.Name, targetField, mapping, sourceField);
                        }
                        else if (sourceField != null && sourceField.DataType != targetField.DataType)
                        {
                            // The context here is the source field path rather than the target
                            // entity, so this message is grouped under the source side.
                            context.Messages.Add(mappingGroup.SourceEntity + "." + sourceField.Name,
                                $"Data type mismatch in direct mapping: Source field '{sourceField.Name}' ({sourceField.DataType}) does not match target field '{targetField.Name}' ({targetField.DataType})",
                                MessageType.Error);
                        }
                        else if (sourceField == null)
                        {
                            context.Messages.Add(targetAction.Name,
                                $"Source field '{mapping.SourceColumn[0]}' does not exist or cannot be resolved in source entity '{mappingGroup.SourceEntity}'",
                                MessageType.Error);
                        }
                    }
                    else if (mapping.MappingType == LOOKUP_MAPPING_TYPE || mapping.MappingType == SYSTEM_LOOKUP_MAPPING_TYPE)
                    {
                        // Lookup and SystemLookup mappings share one validation path.
                        VerifyLookupMappings(context, targetAction.Name, targetField, mapping, mappingGroup);
                    }
                    else if (mapping.MappingType == "Expression")
                    {
                        VerifyExpressionMapping(context, targetAction.Name, targetField, mapping, mappingGroup);
                    }
                    else if (mapping.MappingType == "SystemColumn")
                    {
                        // A SystemColumn mapping is checked only when it names a real source
                        // column. An empty value or the literal "N/A" means there is no source
                        // field to compare.
                        if (mapping.SourceColumn != null && mapping.SourceColumn.Length > 0 && !string.IsNullOrEmpty(mapping.SourceColumn[0]) && mapping.SourceColumn[0] != "N/A")
                        {
                            var sourceAction = _sourceModel.Actions.FirstOrDefault(a =>
                                a.IsEntity && a.Name == mappingGroup.SourceEntity);

                            if (sourceAction?.ItemData is DataModelItemDataEntityTable sourceEntity)
                            {
                                var sourceField = FindSourceFieldByAlias(mapping.SourceColumn[0], sourceEntity, mappingGroup.SourceEntity);
                                if (sourceField != null && sourceField.DataType != targetField.DataType)
                                {
                                    context.Messages.Add(mappingGroup.SourceEntity + "." + sourceField.Name,
                                        $"Data type mismatch in SystemColumn mapping: Source field '{sourceField.Name}' ({sourceField.DataType}) does not match target field '{targetField.Name}' ({targetField.DataType})",
                                        MessageType.Error);
                                }
                                else if (sourceField == null)
                                {
                                    context.Messages.Add(targetAction.Name,
                                        $"Source field '{mapping.SourceColumn[0]}' does not exist or cannot be resolved in source entity '{mappingGroup.SourceEntity}'",
                                        MessageType.Error);
                                }
                            }
                        }
                    }
                }

                // Runs even when field-level errors were found for this entity.
                VerifyDuplicateSourceFieldMappings(context, targetAction.Name, mappingGroup);
            }
        }

        /// <summary>
        /// Reports any source column used by more than one Direct mapping in a group. The check is
        /// skipped entirely when the group contains any Expression mapping.
        /// </summary>
        private void VerifyDuplicateSourceFieldMappings(VerificationContext context, string targetEntityName, Selmerel.Transfer.EntityMappingGroup mappingGroup)
        {
            if (mappingGroup?.EntityMappings == null) return;

            var hasExpressionMappings = mappingGroup.EntityMappings.Any(m => m.MappingType == "Expression");
            if (hasExpressionMappings) return;

            // Only Direct mappings take part. A source column shared with a lookup or SystemColumn
            // mapping is not counted.
            var directMappings = mappingGroup.EntityMappings
                .Where(m => m.MappingType == DIRECT_MAPPING_TYPE && m.SourceColumn != null)
                .ToList();

            var sourceFieldToMappings = new Dictionary<string, List<EntityMapping>>();

            foreach (var mapping in directMappings)
            {
                // Every entry of SourceColumn is counted, not just the first. Empty entries are
                // skipped.
                foreach (var sourceColumn in mapping.SourceColumn)
                {
                    if (string.IsNullOrEmpty(sourceColumn)) continue;

                    if (!sourceFieldToMappings.ContainsKey(sourceColumn))
                    {
                        sourceFieldToMappings[sourceColumn] = new List<EntityMapping>();
                    }

                    sourceFieldToMappings[sourceColumn].Add(mapping);
                }
            }

            foreach (var kvp in sourceFieldToMappings)
            {
                var sourceField = kvp.Key;
                var mappingsForSourceField = kvp.Value;

                // Example: Direct mappings "Amount"→"Total" and "Amount"→"Net" produce one error
                // listing 'Total', 'Net'.
                if (mappingsForSourceField.Count > 1)
                {
                    var targetFieldNames = mappingsForSourceField.Select(m => m.TargetColumn).ToList();
                    // The joiner, combined with the quotes in the message template, wraps each
                    // target name in its own quotes.
                    var targetFields = string.Join("', '", targetFieldNames);

                    context.Messages.Add(targetEntityName,
                        $"Source field '{sourceField}' is mapped to multiple target fields ('{targetFields}') in entity '{targetEntityName}'. Consider using expression mapping for one of these mappings.",
                        MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Adds an error for each date dimension relationship covering this fact field when the
        /// resolved source field is not of type Date. When the source field is null, nothing is
        /// reported.
        /// </summary>
        private void VerifyFactDateFields(VerificationContext context, string factEntityName,
            DbLayoutField targetField, EntityMapping mapping, DbLayoutField sourceField)
        {
            foreach (var relationship in _targetModel.Relationships.Where(r => r.ChildActionName == factEntityName))
            {
                var parentEntity = _targetModel.Actions.FirstOrDefault(a => a.Name == relationship.ParentActionName);
                if (parentEntity?.ItemData is DataModelItemDataEntityTable parentTable &&
                    parentTable is DataModelItemDataDateDimension)
                {
                    if (relationship.Elements.Any(e => e.ChildElement == targetField.Name))
                    {
                        if (sourceField != null && sourceField.DataType != DataType.Date)
                        {
                            context.Messages.Add(factEntityName + "." + targetField.Name,
                                $"Field '{targetField.Name}' is related to a date dimension but is mapped to non-date field '{sourceField.Name}' ({sourceField.DataType})",
                                MessageType.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a source column path. A plain name is looked up in the source entity's own
        /// layout. For a dotted path, each segment before the last is a parent alias followed
        /// through source relationships, and the last segment is the field name. The method returns
        /// null when any step fails.
        /// </summary>
        private DbLayoutField FindSourceFieldByAlias(string sourceColumn, DataModelItemDataEntityTable sourceEntity, string sourceEntityName)
        {
            var parts = sourceColumn.Split('.');

            // A name without a dot splits into one part. Any dot, even a leading or trailing one,
            // takes the alias-walking path.
            if (parts.Length == 1)
            {
                return sourceEntity.Layout.Fields.Cast<DbLayoutField>().FirstOrDefault(f => f.Name == parts[0]);
            }

            var currentEntity = sourceEntity;
            // Example: "Order.Customer.Name" first moves to the parent aliased "Order", then to
            // that entity's parent aliased "Customer", and finally looks for "Name" there.
            for (int i = 0; i < parts.Length - 1; i++)
            {
                var parentAlias = parts[i];
                currentEntity = FindParentEntityByAlias(currentEntity, parentAlias);
                if (currentEntity == null)
                {
                    return null;
                }
            }

            var fieldName = parts[parts.Length - 1];
            return currentEntity.Layout.Fields.Cast<DbLayoutField>().FirstOrDefault(f => f.Name == fieldName);
        }

        /// <summary>
        /// Searches source relationships whose child action name equals the current entity's name.
        /// It returns the first parent action whose relationship alias matches, or null when no
        /// alias matches.
        /// </summary>
        private DataModelItemDataEntityTable FindParentEntityByAlias(DataModelItemDataEntityTable currentEntity, string parentAlias)
        {
            foreach (var relationship in _sourceModel.Relationships.Where(r => r.ChildActionName == currentEntity.Name))
            {
                if (relationship.ParentAlias == parentAlias)
                {
                    var parentEntityAction = _sourceModel.Actions.FirstOrDefault(a => a.Name == relationship.ParentActionName);
                    if (parentEntityAction != null)
                    {
                        // A matching parent whose data is not an entity table yields null, which
                        // ends the alias walk.
                        return parentEntityAction.ItemData as DataModelItemDataEntityTable;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Requires an expression, checks that every listed source column resolves, and then
        /// type-checks the expression against the target field's data type.
        /// </summary>
        private void VerifyExpressionMapping(VerificationContext context, string targetEntityName,
            DbLayoutField targetField, EntityMapping mapping, Selmerel.Transfer.EntityMappingGroup mappingGroup)
        {
            if (string.IsNullOrEmpty(mapping.Expression))
            {
                context.Messages.Add(targetEntityName,
                    $"Expression mapping for field '{targetField.Name}' in entity '{targetEntityName}' has no expression specified",
                    MessageType.Error);
                return;
            }

            // SourceColumn is optional for expressions. When present, each entry must resolve.
            // Unlike the direct path, empty entries are reported here.
            if (mapping.SourceColumn != null && mapping.SourceColumn.Length > 0)
            {
                var sourceAction = _sourceModel.Actions.FirstOrDefault(a =>
                    a.IsEntity && a.Name == mappingGroup.SourceEntity);

                if (sourceAction == null) return;

                if (sourceAction.ItemData is not DataModelItemDataEntityTable sourceEntity) return;

                foreach (var sourceColumn in mapping.SourceColumn)
                {
                    if (string.IsNullOrEmpty(sourceColumn))
                    {
                        context.Messages.Add(targetEntityName,
                            $"Source column is not specified for expression mapping in field '{targetField.Name}'",
                            MessageType.Error);
                        continue;
                    }

                    var sourceField = FindSourceFieldByAlias(sourceColumn, sourceEntity, mappingGroup.SourceEntity);
                    if (sourceField == null)
                    {
                        context.Messages.Add(targetEntityName,
                            $"Source column '{sourceColumn}' does not exist or cannot be resolved in source entity '{mappingGroup.SourceEntity}'",
                            MessageType.Error);
                    }
                }
            }

            // Type checking runs even when some source columns failed to resolve. Any exception
            // from building the tree or type-checking the expression becomes a compilation error
            // message.
            try
            {
                var sourceMetaObject = _sourceModel.GetMetaObjectTree(mappingGroup.SourceEntity, true);
                var interpreter = new Selmerel.RulesEngine.NetInterpreter(false);

                // The source entity's meta object tree is declared under the source entity name,
                // so the expression refers to fields through that name.
                interpreter.Declare(mappingGroup.SourceEntity, sourceMetaObject, true);

                var expressionDataType = interpreter.BuildAndTypeCheckExpressionTree(mapping.Expression, false);

                // The expression's inferred data type must equal the target field's data type
                // exactly. No conversions are allowed.
                if (expressionDataType.DataType != targetField.DataType)
                {
                    context.Messages.Add(targetEntityName,
                        $"Data type mismatch in expression mapping: Expression returns '{expressionDataType.DataType}' but target field '{targetField.Name}' expects '{targetField.DataType}'",
                        MessageType.Error);
                }
            }
            catch (Exception ex)
            {
                context.Messages.Add(targetEntityName,
                    $"Expression compilation failed for field '{targetField.Name}' in entity '{targetEntityName}': {ex.Message}",
                    MessageType.Error);
            }
        }

        /// <summary>
        /// Validates a lookup mapping in a fixed order and stops at the first structural problem.
        /// It checks the configuration, the lookup entity in the target model, the output field and
        /// its type, the source columns, the input mappings, matching counts, and finally each
        /// source-to-input pair by index.
        /// </summary>
        private void VerifyLookupMappings(VerificationContext context, string targetEntityName,
            DbLayoutField targetField, EntityMapping mapping, Selmerel.Transfer.EntityMappingGroup mappingGroup)
        {
            if (mapping.Lookup == null)
            {
                context.Messages.Add(targetEntityName,
                    $"Lookup mapping for field '{targetField.Name}' in entity '{targetEntityName}' has no lookup configuration",
                    MessageType.Error);
                return;
            }

            if (string.IsNullOrEmpty(mapping.Lookup.LookupEntity))
            {
                context.Messages.Add(targetEntityName,
                    $"Lookup mapping for field '{targetField.Name}' in entity '{targetEntityName}' has no lookup entity specified",
                    MessageType.Error);
                return;
            }

            // The lookup entity is searched in the target model, not the source model.
            var lookupEntityAction = _targetModel.Actions.FirstOrDefault(a =>
                a.IsEntity && a.Name == mapping.Lookup.LookupEntity);

            if (lookupEntityAction == null)
            {
                context.Messages.Add(targetEntityName,
                    $"Lookup entity '{mapping.Lookup.LookupEntity}' specified for field '{targetField.Name}' does not exist in target model",
                    MessageType.Error);
                return;
            }

            if (lookupEntityAction.ItemData is not DataModelItemDataEntityTable lookupEntity)
            {
                context.Messages.Add(targetEntityName,
                    $"Lookup entity '{mapping.Lookup.LookupEntity}' is not a valid entity table",
                    MessageType.Error);
                return;
            }

            if (string.IsNullOrEmpty(mapping.Lookup.LookupOutputField))
            {
                context.Messages.Add(targetEntityName,
                    $"Lookup mapping for field '{targetField.Name}' in entity '{targetEntityName}' has no lookup output field specified",
                    MessageType.Error);
                return;
            }

            var lookupOutputField = lookupEntity.Layout.Fields.Cast<DbLayoutField>()
                .FirstOrDefault(f => f.Name == mapping.Lookup.LookupOutputField);

            if (lookupOutputField == null)
            {
                context.Messages.Add(targetEntityName,
                    $"Lookup output field '{mapping.Lookup.LookupOutputField}' does not exist in lookup entity '{mapping.Lookup.LookupEntity}'",
                    MessageType.Error);
                return;
            }

            // A type mismatch on the output field is reported, but the remaining checks still run.
            if (lookupOutputField.DataType != targetField.DataType)
            {
                context.Messages.Add(targetEntityName,
                    $"Data type mismatch in lookup mapping: Lookup output field '{mapping.Lookup.LookupOutputField}' ({lookupOutputField.DataType}) does not match target field '{targetField.Name}' ({targetField.DataType})",
                    MessageType.Error);
            }

            // Only the first source column is tested for emptiness here. Later empty entries are
            // reported per index in the loop below.
            if (mapping.SourceColumn == null ||
                mapping.SourceColumn.Length == 0 ||
                mapping.SourceColumn[0].Length == 0)
            {
                context.Messages.Add(targetEntityName,
                    $"Lookup mapping for field '{targetField.Name}' in entity '{targetEntityName}' has no source columns specified",
                    MessageType.Error);
                return;
            }

            if (mapping.Lookup.InputMappings == null || mapping.Lookup.InputMappings.Count == 0)
            {
                context.Messages.Add(targetEntityName,
                    $"Lookup mapping for field '{targetField.Name}' in entity '{targetEntityName}' has no input mappings specified",
                    MessageType.Error);
                return;
            }

            // Check SourceColumn length matches InputMappings count (zip validation)
            if (mapping.SourceColumn.Length != mapping.Lookup.InputMappings.Count)
            {
                // Source columns and input mappings are paired by position. Example: sources
                // ["Cust.Code","Region"] with inputs [Code, Region] pair index 0 with Code and
                // index 1 with Region.
                context.Messages.Add(targetEntityName,
                    $"Number of source columns ({mapping.SourceColumn.Length}) does not match number of input mappings ({mapping.Lookup.InputMappings.Count}) for field '{targetField.Name}'",
                    MessageType.Error);
                return;
            }

            // This lookup repeats the one done for the group, but here a missing source entity
            // becomes an error specific to the lookup.
            var sourceAction2 = _sourceModel.Actions.FirstOrDefault(a =>
                a.IsEntity && a.Name == mappingGroup.SourceEntity);

            if (sourceAction2 == null)
            {
                context.Messages.Add(targetEntityName,
                    $"Source entity '{mappingGroup.SourceEntity}' for lookup mapping does not exist in source model",
                    MessageType.Error);
                return;
            }

            if (sourceAction2.ItemData is not DataModelItemDataEntityTable sourceEntity2) return;

            // Each index is checked on its own. A failure adds an error and moves on to the next
            // pair, so several pairs can be reported at once.
            for (int i = 0; i < mapping.Lookup.InputMappings.Count; i++)
            {
                var inputMapping = mapping.Lookup.InputMappings[i];
                var sourceColumn = mapping.SourceColumn[i];

                if (string.IsNullOrEmpty(sourceColumn))
                {
                    context.Messages.Add(targetEntityName,
                        $"Source column at index {i} for lookup input mapping is not specified",
                        MessageType.Error);
                    continue;
                }

                if (string.IsNullOrEmpty(inputMapping.LookupInputField))
                {
                    context.Messages.Add(targetEntityName,
                        $"Lookup input mapping at index {i} for field '{targetField.Name}' has no lookup input field specified",
                        MessageType.Error);
                    continue;
                }

                var sourceField = FindSourceFieldByAlias(sourceColumn, sourceEntity2, mappingGroup.SourceEntity);
                if (sourceField == null)
                {
                    context.Messages.Add(targetEntityName,
                        $"Source column '{sourceColumn}' does not exist or cannot be resolved in source entity '{mappingGroup.SourceEntity}'",
                        MessageType.Error);
                    continue;
                }

                var lookupInputField = lookupEntity.Layout.Fields.Cast<DbLayoutField>()
                    .FirstOrDefault(f => f.Name == inputMapping.LookupInputField);

                if (lookupInputField == null)
                {
                    context.Messages.Add(targetEntityName,
                        $"Lookup input field '{inputMapping.LookupInputField}' does not exist in lookup entity '{mapping.Lookup.LookupEntity}'",
                        MessageType.Error);
                    continue;
                }

                // The source field's type must equal the lookup input field's type exactly. Only
                // then can the lookup key values match.
                if (sourceField.DataType != lookupInputField.DataType)
                {
                    context.Messages.Add(targetEntityName,
                        $"Data type mismatch in lookup input mapping at index {i}: Source field '{sourceColumn}' ({sourceField.DataType}) does not match lookup field '{inputMapping.LookupInputField}' ({lookupInputField.DataType})",
                        MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Returns true when any target entity table is a fact or a dimension. This check does not
        /// depend on how the mappings are written.
        /// </summary>
        private bool IsDimensionModel()
        {
            if (_targetModel?.Actions == null) return false;

            return _targetModel.Actions
                .Where(a => a.IsEntity)
                .Select(a => a.ItemData as DataModelItemDataEntityTable)
                .Where(entity => entity != null)
                .Any(entity => entity.EntityType == DataModelEntityType.Dimension || entity.EntityType == DataModelEntityType.Fact);
        }

        /// <summary>
        /// Returns true on the first dot found in a Direct or lookup source column, or anywhere in
        /// an expression. It is a plain substring test, so any dot in the expression text counts.
        /// </summary>
        private bool HasHierarchicalFieldReferences()
        {
            if (_mappingDocument?.EntityMappingGroups == null) return false;

            foreach (var mappingGroup in _mappingDocument.EntityMappingGroups)
            {
                if (mappingGroup?.EntityMappings == null) continue;

                foreach (var mapping in mappingGroup.EntityMappings)
                {
                    if (mapping.MappingType == DIRECT_MAPPING_TYPE && mapping.SourceColumn != null)
                    {
                        foreach (var sourceColumn in mapping.SourceColumn)
                        {
                            if (!string.IsNullOrEmpty(sourceColumn) && sourceColumn.Contains("."))
                            {
                                return true;
                            }
                        }
                    }

                    if (mapping.MappingType == LOOKUP_MAPPING_TYPE || mapping.MappingType == SYSTEM_LOOKUP_MAPPING_TYPE)
                    {
                        if (mapping.SourceColumn != null)
                        {
                            foreach (var sourceColumn in mapping.SourceColumn)
                            {
                                if (!string.IsNullOrEmpty(sourceColumn) && sourceColumn.Contains("."))
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    if (mapping.MappingType == "Expression" && !string.IsNullOrEmpty(mapping.Expression))
                    {
                        if (mapping.Expression.Contains("."))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Adds Verification-level deployment notices. Because RunVerify calls this before its
        /// filtering step, these notices appear only when no errors were found.
        /// </summary>
        private void AddDeploymentWarnings(VerificationContext context)
        {
            // Dotted source references are resolved through source model relationships, so the
            // notice asks for the source model to be deployed.
            if (HasHierarchicalFieldReferences())
            {
                context.Messages.Add(string.Empty,
                    "Source model deployment required: Mappings contain hierarchical field references (e.g., ParentAlias.FieldName)",
                    MessageType.Verification);
            }

            // For a target model with fact or dimension entities, two notices are added: one asks
            // for the date dimension to be populated, and the other asks for the target model to
            // be deployed.
            if (IsDimensionModel())
            {
                context.Messages.Add(string.Empty,
                    "Please populate the Date dimension",
                    MessageType.Verification);

                context.Messages.Add(string.Empty,
                    "Target model deployment required: This is a dimensional model containing fact and/or dimension entities",
                    MessageType.Verification);
            }
        }
    }
}
