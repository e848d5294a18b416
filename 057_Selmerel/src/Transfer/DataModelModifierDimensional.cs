/*
 * Adds dimensional-modelling edits to the data model modifier, working through the base class's
 * action and relationship methods and its ToBeRemoved map, which is keyed by UniqueId. When an
 * aggregate wizard action changes, RefreshIfDerived runs four steps in order: it queues stale
 * relationships into the aggregate, detaches or queues date dimensions that are no longer wanted,
 * adds the date dimension for the selected granularity, and links the dimensions reached through
 * the aggregate's described fields. The public methods add slowly changing dimension fields and
 * surrogate or system-generated keys, link built-in date or time dimensions, extract elements into
 * a new entity, reroute relationship paths for mini-dimensions, and add a CDC audit field. Most
 * layout edits follow one pattern: take an XML-serialized clone of the action, edit the action's
 * DbLayout, then pass the edited action and the clone to UpdateAction.
 */
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    public class DataModelModifierDimensional : DataModelModifier
    {
        /// <summary>
        /// Used when the caller already holds a flow document transaction.
        /// </summary>
        public DataModelModifierDimensional(DataModelDocumentBase document, FlowDocumentTransaction txn) : base(document, txn)
        {
        }

        /// <summary>
        /// Takes a document and a description instead of an existing transaction.
        /// </summary>
        public DataModelModifierDimensional(DataModelDocument document, string description) : base(document, description)
        {
        }

        /// <summary>
        /// Only actions whose item data is an aggregate wizard are refreshed; any other action
        /// returns at once.
        /// </summary>
        protected override void RefreshIfDerived(FlowDocumentItemAction action)
        {
            if (action.ItemData is not DataModelItemAggregateWizard dataModelItemAggregateWizard)
            {
                return;
            }

            // The order matters: the first two steps fill ToBeRemoved, and the last two read it.
            // AddGranularityDimensionAndRelation skips a date dimension already queued, and
            // RefreshAggregateDimension skips queued dimension actions. Running the additions
            // first would let them act on items that are removed in the same refresh.
            RemoveAllGhostsForAggregateExceptFact(dataModelItemAggregateWizard);
            RemoveRelatedDateDimension(dataModelItemAggregateWizard);
            AddGranularityDimensionAndRelation(dataModelItemAggregateWizard);
            RefreshAggregateDimension(dataModelItemAggregateWizard);
        }

        /// <summary>
        /// Queues every relationship touching the aggregate for removal, except the association
        /// from the selected fact and, once the granularity dimension exists, links from parents
        /// that are not other date dimensions. Bridge junction links into the aggregate are always
        /// queued.
        /// </summary>
        protected void RemoveAllGhostsForAggregateExceptFact(DataModelItemAggregateWizard dataModelItemAggregateWizard)
        {
            // The predicate reads selectedFact.Name only when a relationship is an association
            // whose child is this aggregate, because the || conditions short-circuit.
            var selectedFact = DataModelItemEntityAggregateFactSupport.GetSelectedFact(dataModelItemAggregateWizard, Document);

            var removedRelationships = Document.Relationships
                .GetAllForAction(dataModelItemAggregateWizard.Name)
                .Where(r =>
                {
                    // Skips relationships that are already queued, so the array below holds only
                    // ones this step adds.
                    if (ToBeRemoved.ContainsKey(r.UniqueId))
                    {
                        return false;
                    }

                    // && binds tighter than ||. A relationship is queued when it is not the
                    // selected fact's association into this aggregate and IsNotGhost holds for its
                    // parent, or, independently of both tests, when IsJunction holds. For example,
                    // a Bridge-to-aggregate association is queued even if it would pass the first
                    // test.
                    return (r.RelationshipType != RelationshipType.Association
                            || r.ChildActionName != dataModelItemAggregateWizard.Name
                            || r.ParentActionName != selectedFact.Name)
                           && IsNotGhost(r.ParentActionName)
                           || IsJunction(r);
                })
                .ToArray();

            // The query is materialised with ToArray before the dictionary is written, so the
            // Where clause, which reads ToBeRemoved, is not re-evaluated while entries are being
            // added.
            removedRelationships.ForEach(r => ToBeRemoved[r.UniqueId] = r);

            // True only for an association into this aggregate whose parent is a Bridge entity and
            // not a date dimension. The hard cast means a parent whose item data is not
            // DataModelItemDataEntityTable throws InvalidCastException.
            bool IsJunction(FlowDocumentItemRelationship relationship)
            {
                var parentAction = GetWorkingAction(relationship.ParentActionName);
                var parentItemData = (DataModelItemDataEntityTable)parentAction.ItemData;

                return parentItemData is not AbstractDataModelItemDataDateDimension
                       && parentItemData.EntityType == DataModelEntityType.Bridge
                       && relationship.RelationshipType == RelationshipType.Association
                       && relationship.ChildActionName == dataModelItemAggregateWizard.Name;
            }

            // Resolves the date dimension template for the wizard's granularity and database info.
            // It then reports whether any working action has item data of exactly that runtime
            // type.
            bool IsGranularityDimensionPresent()
            {
                var granularityDimension = Selmerel.Transfer.Wizards.AggregateHelper
                    .GetDateDimension(dataModelItemAggregateWizard.SelectedGranularity, dataModelItemAggregateWizard.DbInfo);

                return GetWorkingActionByType(granularityDimension.ItemData.GetType()).Any();
            }

            // Returns true for every parent while no granularity dimension exists. After one
            // exists, it returns true only for a parent that is a date dimension built from a
            // different template. In that case, relationships from ordinary entity parents are no
            // longer queued by the first branch of the predicate.
            bool IsNotGhost(string parentActionName)
            {
                if (!IsGranularityDimensionPresent())
                {
                    return true;
                }

                // The template is resolved again here, not shared with
                // IsGranularityDimensionPresent, and is compared by ActionTemplateName only.
                var granularityDimension = Selmerel.Transfer.Wizards.AggregateHelper
                    .GetDateDimension(dataModelItemAggregateWizard.SelectedGranularity, dataModelItemAggregateWizard.DbInfo);
                var parentAction = GetWorkingAction(parentActionName);

                return parentAction.ItemData is AbstractDataModelItemDataDateDimension
                       && parentAction.ActionTemplateName != granularityDimension.ActionTemplateName;
            }
        }

        /// <summary>
        /// Looks at each date dimension action that is the parent of a relationship into this
        /// aggregate. It then queues either that link alone, or the link together with the
        /// dimension, depending on dimension type, date use, granularity and other children.
        /// </summary>
        protected void RemoveRelatedDateDimension(DataModelItemAggregateWizard dataModelItemAggregateWizard)
        {
            var dateDimActions = Document.Actions
                .Where(x => x.ItemData is AbstractDataModelItemDataDateDimension);
            // Evaluated once before the loop. It decides whether the plain date dimension keeps
            // its link and whether the granularity dimension is protected.
            var isDateDimUsed = DataModelItemEntityAggregateFactSupport.IsDateDimUsed(Document, dataModelItemAggregateWizard);

            foreach (var dateAction in dateDimActions)
            {
                // Only the first relationship from this dimension into the aggregate is handled. A
                // dimension with no such link is left untouched.
                var dateDimensionRelationship = Document.Relationships.FirstOrDefault(rel =>
                    rel.ParentActionName == dateAction.Name && rel.ChildActionName == dataModelItemAggregateWizard.Name);

                if (dateDimensionRelationship == null)
                {
                    continue;
                }

                // For the concrete DataModelItemDataDateDimension, only the link is queued, and
                // only when dates are unused. The action itself is never queued by this branch.
                if (dateAction.ItemData is DataModelItemDataDateDimension)
                {
                    if (!isDateDimUsed)
                    {
                        ToBeRemoved[dateDimensionRelationship.UniqueId] = dateDimensionRelationship;
                    }
                    continue;
                }

                // Other date dimension subtypes are compared with the template for the wizard's
                // current granularity.
                var selectedGranularity = Selmerel.Transfer.Wizards.AggregateHelper
                        .GetDateDimension(dataModelItemAggregateWizard.SelectedGranularity, dataModelItemAggregateWizard.DbInfo);

                // This query is deferred. It finds relationships from this dimension to any child
                // other than the aggregate, meaning other users of the dimension.
                var childRelationships = Document.Relationships.Where(rel => rel.ParentActionName == dateAction.Name
                                                                          && rel.ChildActionName != dataModelItemAggregateWizard.Name);

                // While dates are in use, the dimension matching the selected granularity keeps
                // both its link and its action.
                if (isDateDimUsed && dateAction.ActionTemplateName == selectedGranularity.ActionTemplateName)
                {
                    continue;
                }

                // A dimension used by no other child is queued with its link. Example: after
                // switching granularity from month to quarter, a month dimension linked only to
                // this aggregate has both entries queued. If that dimension also feeds another
                // child, nothing is queued for it.
                if (!childRelationships.Any())
                {
                    ToBeRemoved[dateDimensionRelationship.UniqueId] = dateDimensionRelationship;
                    ToBeRemoved[dateAction.UniqueId] = dateAction;
                }
            }
        }

        /// <summary>
        /// Ensures that the date dimension for the selected granularity exists and is linked to the
        /// aggregate. It then records that dimension's table on the wizard as DateDimTable.
        /// </summary>
        private void AddGranularityDimensionAndRelation(DataModelItemAggregateWizard dataModelItemEntityFactAggregate)
        {
            var isDateDimUsed = DataModelItemEntityAggregateFactSupport.IsDateDimUsed(Document, dataModelItemEntityFactAggregate);
            var selectedGranularity = dataModelItemEntityFactAggregate.SelectedGranularity;

            // With dates unused or no granularity chosen, nothing is added and DateDimTable keeps
            // its previous value.
            if (!isDateDimUsed || string.IsNullOrEmpty(selectedGranularity))
            {
                return;
            }

            // An existing action is matched when its ActionTemplateName equals the granularity
            // string itself.
            var dateDim = Document.Actions.FirstOrDefault(action =>
                action.ActionTemplateName == selectedGranularity);

            // A missing dimension is built by AggregateHelper and added as an action before its
            // relationship, so the relationship's parent exists when it is added.
            if (dateDim == null)
            {
                dateDim = Selmerel.Transfer.Wizards.AggregateHelper
                    .GetDateDimension(selectedGranularity, dataModelItemEntityFactAggregate.DbInfo);
                AddAction(dateDim);

                AddGranularityDimensionRelation(dateDim, dataModelItemEntityFactAggregate);
            }
            else
            {
                // A dimension queued for removal by RemoveRelatedDateDimension is neither
                // re-linked nor stored on the wizard.
                if (ToBeRemoved.ContainsKey(dateDim.UniqueId))
                {
                    return;
                }

                // An existing dimension gets a new link only when none is there yet.
                AddDateDimensionGhostRelation(dateDim, dataModelItemEntityFactAggregate);
            }

            // Name and schema come from the item data only if it implements IHasDbLayout;
            // otherwise both are null. ActionName is set in either case.
            var tableInfo = (dateDim.ItemData as IHasDbLayout)?.TableInfo;
            dataModelItemEntityFactAggregate.DateDimTable =
                new TableInfo(tableInfo?.Name, tableInfo?.Schema) { ActionName = dateDim.Name };
        }

        /// <summary>
        /// Any relationship from this dimension to the aggregate, whatever its type, counts as
        /// present. This prevents a duplicate link.
        /// </summary>
        private void AddDateDimensionGhostRelation(FlowDocumentItemAction dateDim, DataModelItemAggregateWizard dataModelItemEntityFactAggregate)
        {
            var ghostRelation = Document.Relationships.FirstOrDefault(rel =>
                                        rel.ParentActionName == dateDim.Name && rel.ChildActionName == dataModelItemEntityFactAggregate.Name);
            if (ghostRelation != null)
            {
                return;
            }

            AddGranularityDimensionRelation(dateDim, dataModelItemEntityFactAggregate);
        }

        /// <summary>
        /// Builds a plain association from the date dimension (parent) to the aggregate (child),
        /// using item data names for both ends and both aliases. Item data that is not a date
        /// dimension produces nothing.
        /// </summary>
        private void AddGranularityDimensionRelation(FlowDocumentItemAction granularityAction, DataModelItemAggregateWizard aggregateItemData)
        {
            if (granularityAction.ItemData is not AbstractDataModelItemDataDateDimension granularityItemData)
            {
                return;
            }

            var relationship = new FlowDocumentItemRelationship
            {
                ChildActionName = aggregateItemData.Name,
                ParentActionName = granularityItemData.Name,
                IsFactToAggregate = false,
                RelationshipType = RelationshipType.Association,
                ChildAlias = aggregateItemData.Name,
                ParentAlias = granularityItemData.Name
            };

            AddRelationship(relationship);
        }

        /// <summary>
        /// Adds a many-cardinality association from each non-Table entity reached through the
        /// aggregate's described fields.
        /// </summary>
        private void RefreshAggregateDimension(DataModelItemAggregateWizard dataModelItemAggregateWizard)
        {
            // GetRelationshipsForDimensions is an iterator. Its lookups, and its removal of
            // unresolved fields, run lazily as ForEach pulls each relationship.
            var relationships = GetRelationshipsForDimensions();
            relationships.ForEach(AddRelationship);

            IEnumerable<FlowDocumentItemRelationship> GetRelationshipsForDimensions()
            {
                // The fields are snapshotted with ToArray, so enumeration stays stable while
                // Layout.Fields may change in the loop. Only fields with a Description, which is
                // read as a dot-separated path, are followed.
                var describedFields = dataModelItemAggregateWizard.FinalLayout.Fields.ToArray()
                    .Where(field => field.Description != null)
                    .ToArray();

                foreach (var field in describedFields)
                {
                    // Example: a description of Sales.Customer.Name splits into the three segments
                    // Sales, Customer and Name, which are passed on to the lookup.
                    var path = field.Description.Split('.');

                    if (!DataModelItemEntityAggregateFactSupport.TryGetReferencedActions(Document, path, out var referencedActions))
                    {
                        // A field whose path no longer resolves is removed by name from the
                        // wizard's Layout instead of being linked.
                        dataModelItemAggregateWizard.Layout.Fields.Remove(field.Name);
                        continue;
                    }

                    // Each entry's Value is a referenced action and its Key is the field name used
                    // as the parent element. Plain Table entities are skipped. The cast assumes
                    // that every referenced action holds entity-table item data.
                    var dimensionActions = referencedActions.Where(item =>
                        ((DataModelItemDataEntityTable)item.Value.ItemData).EntityType != DataModelEntityType.Table);

                    foreach (var dimensionAction in dimensionActions)
                    {
                        var action = dimensionAction.Value;

                        // Dimensions queued for removal by the earlier steps get no new link.
                        if (ToBeRemoved.ContainsKey(action.UniqueId))
                        {
                            continue;
                        }

                        yield return CreateDimensionRelationship((DataModelItemDataEntityTable)action.ItemData, dimensionAction.Key);
                    }
                }
            }

            // Puts the field name only on the parent side of the single element; the child element
            // is left unset.
            FlowDocumentItemRelationship CreateDimensionRelationship(DataModelItemDataEntityTable dimensionEntity, string fieldName)
            {
                var relationship = new FlowDocumentItemRelationship
                {
                    ChildActionName = dataModelItemAggregateWizard.Name,
                    ParentActionName = dimensionEntity.Name,
                    IsFactToAggregate = false,
                    RelationshipType = RelationshipType.Association,
                    Cardinality = RelationshipCardinality.Many,
                    ParentAlias = dimensionEntity.Name,
                    ChildAlias = dataModelItemAggregateWizard.Name
                };

                relationship.Elements.Add(new FlowDocumentRelationshipElement
                {
                    ParentElement = fieldName
                });

                return relationship;
            }
        }

        #region Slowly Changing Dimension Methods

        /// <summary>
        /// Adds a system generated key to dimensional tables
        /// </summary>
        /// <param name="actionNames">The names of the Actions that the System Generated Key will be added from</param>
        public void AddSurrogateKey(IEnumerable<string> actionNames)
        {
            // The pipeline runs lazily inside ForEach. Each name is resolved, actions that already
            // have a surrogate key are skipped, and the rest go through the single-action overload
            // with the default suffix.
            actionNames
                .Select(GetWorkingAction)
                .Where((action) => GetSurrogateKeyField(action) == null)
                .ForEach(action => AddSurrogateKey(action.Name));
        }

        /// <summary>
        /// Adds a system generated key to dimensional tables
        /// </summary>
        /// <param name="actionName">The name of the Action that the System Generated Key will be added from</param>
        /// <param name="suffix">The suffix of the primary key in the entity based on entity name</param>
        public void AddSurrogateKey(string actionName, string suffix = "Key")
        {
            // The sequence is: capture and remove the action's parent relationships, demote
            // existing keys, add a new Int64 surrogate primary key, update the action, then
            // recreate the relationships.
            var workingAction = GetWorkingAction(actionName);
            var afterAction = workingAction.CloneWithXmlSerialization();
            var afterItemData = GetItemData(workingAction);
            var afterDbLayout = afterItemData.DbLayout;
            // An existing surrogate key makes the call return before anything changes, so repeated
            // calls have no further effect.
            var pk = afterDbLayout.DbFields.FirstOrDefault((item) => item.ScdFieldType == ScdFieldType.SurrogateKey);

            if (pk != null)
            {
                return;
            }

            // The action's parent relationships, after ghost filtering, are captured as an array
            // so they survive their own removal and can be recreated below.
            var relationships = Document.Relationships
                                .GetGhostFilteredRelationships()
                                .GetAllForParentAction(actionName).ToArray();

            // These relationships are removed before the keys change and recreated below from
            // names, aliases and type only, with no element mappings.
            relationships.ForEach(item => Remove(item, true));

            // Existing primary key fields are set to ScdFieldType.NotUsed before their primary key
            // flags are cleared on the next lines.
            MarkPrimaryKeysAsBusinessKeys(actionName);

            // Clearing every IsSystemGenerated and IsPrimaryKey flag leaves the new field as the
            // only primary key and the only system-generated field.
            afterDbLayout.DbFields.Where(item=>item.IsSystemGenerated).ForEach((item) => item.IsSystemGenerated = false);
            afterDbLayout.DbFields.Where(item => item.IsPrimaryKey).ForEach((item) => item.IsPrimaryKey = false);

            var newPk = CreateSurrogateKeyField();
            // GetUniqueName keeps the generated name from colliding with an existing field.
            newPk.Name = afterDbLayout.GetUniqueName(newPk.Name);
            newPk.IsSystemGenerated = true;

            afterDbLayout.Fields.Add(newPk);
            afterDbLayout.UpdateFieldDependencies(newPk);

            // Recreation happens after UpdateAction. Self relationships are dropped, not
            // recreated.
            UpdateAction(workingAction, afterAction);
            relationships.ForEach((existing)=>
            {
                if (existing.IsSelfRelationship)
                {
                    return;
                }

                // Each recreated link is many-cardinality and copies the old ends, type and
                // aliases.
                var newRelationship = new DbRelationship()
                {
                    Cardinality = RelationshipCardinality.Many,
                    ParentObjectName = existing.ParentActionName,
                    ChildObjectName = existing.ChildActionName,
                    RelationshipType = existing.RelationshipType,
                    ChildAlias = existing.ChildAlias,
                    ParentAlias = existing.ParentAlias
                };

                AddRelationship(new FlowDocumentItemRelationship(newRelationship));
            });

            // Builds an Int64 primary key field marked as the SCD surrogate key.
            DbLayoutField CreateSurrogateKeyField()
            {
                var tableName = afterItemData.TableInfo.Name;
                // This requires a non-empty table name. The suffix takes the case of the name's
                // last character: DIM_CUSTOMER gives DIM_CUSTOMERKEY, while Customer Dim gives
                // Customer_DimKey, since spaces become underscores.
                suffix = char.IsUpper(tableName[tableName.Length - 1]) ? suffix.ToUpper() : suffix;

                // The type name comes from Document.DbInfo's provider, or from a default
                // DatabaseInfo when the document has none.
                return new DbLayoutField
                {
                    Name = tableName.Replace(" ", "_") + suffix,
                    DataType = DataType.Integer,
                    DbDataTypeName = (Document.DbInfo == null ? new DatabaseInfo().GetProvider().DbTypeProcessor[CoreDbType.Int64].Name : Document.DbInfo?.GetProvider().DbTypeProcessor[CoreDbType.Int64].Name),
                    ScdFieldType = ScdFieldType.SurrogateKey,
                    IsPrimaryKey = true
                };
            }
        }

        /// <summary>
        /// Marks all primary keys as business keys
        /// </summary>
        public void MarkPrimaryKeysAsBusinessKeys(string actionName)
        {
            // Sets ScdFieldType.NotUsed on each primary key field and leaves IsPrimaryKey
            // unchanged. The layout is edited directly, with no UpdateAction.
            var itemData = GetItemData(GetWorkingAction(actionName));
            var dataModel = itemData.DbLayout;

            dataModel.DbFields.Where((item) => item.IsPrimaryKey).ForEach((item) =>
            {
                item.ScdFieldType = ScdFieldType.NotUsed;
            });
        }

        /// <summary>
        /// Add a Slowly Changing Dimension Field
        /// </summary>
        /// <param name="actionNames">The names of the actions that the SDC will be added to</param>
        /// <param name="fieldNames">The field name of the new field</param>
        /// <param name="scdFieldTypes">The type of the newly Slowly Changing Dimension Field</param>
        public void AddRowIdentifiers(IEnumerable<string> actionNames, List<string> fieldNames, List<ScdFieldType> scdFieldTypes)
        {
            // scdFieldTypes and fieldNames are paired by index, so fieldNames needs at least as
            // many entries. Example: types EffectiveDate and ExpirationDate with names ValidFrom
            // and ValidTo add two fields to each action.
            var workingActions = actionNames.Select(GetWorkingAction);

            foreach (var action in workingActions)
            {
                // Existing SCD fields are stripped before the new ones are added, so repeated
                // calls replace the set instead of growing it.
                RemoveExistingRowIdentifiers(action.Name);
                for (int i = 0; i < scdFieldTypes.Count; i++)
                {
                    AddRowIdentifier(action.Name, fieldNames[i], scdFieldTypes[i]);
                }
            }
        }

        /// <summary>
        /// Add a Slowly Changing Dimension Field
        /// </summary>
        /// <param name="actionName">The name of the action</param>
        /// <param name="scdFieldType">The type of the newly Slowly Changing Dimension Field</param>
        /// <param name="fieldName">The field name of the new field</param>
        public void AddRowIdentifier(string actionName, string fieldName, ScdFieldType scdFieldType)
        {
            // Adds a single SCD field of the requested type under the given name, through a
            // clone-edit-update cycle.
            var workingAction = GetWorkingAction(actionName);
            var afterAction = workingAction.CloneWithXmlSerialization();
            var afterItemData = GetItemData(workingAction);
            var afterDbLayout = afterItemData.DbLayout;
            DbLayoutField newField = new DbLayoutField();

            // EffectiveDate, ExpirationDate, VersionNumber and WhetherActive each pick a creator
            // that sets the data type, length and SCD type. SurrogateKey and BusinessKey keep the
            // blank field created above.
            switch (scdFieldType)
            {
                case ScdFieldType.EffectiveDate:
                    newField = CreateEffectiveDateField(workingAction);
                    break;
                case ScdFieldType.ExpirationDate:
                    newField = CreateExpirationDateField(workingAction);
                    break;
                case ScdFieldType.VersionNumber:
                    newField = CreateVersionNumberField(workingAction);
                    break;
                case ScdFieldType.WhetherActive:
                    newField = CreateCurrentRecordDesignatorField(workingAction);
                    break;
                case ScdFieldType.SurrogateKey:
                case ScdFieldType.BusinessKey:
                    break;
            }

            // The caller's name replaces the creator's default name and is made unique in the
            // layout. Every field added here is marked as not allowing nulls.
            newField.Name = afterDbLayout.GetUniqueName(fieldName);
            newField.AllowsNull = false;

            afterDbLayout.Fields.Add(newField);
            afterDbLayout.UpdateFieldDependencies(newField);

            UpdateAction(workingAction, afterAction);
        }

        /// <summary>
        /// Remove all existing and type 2 slowly changing dimension fields
        /// </summary>
        private void RemoveExistingRowIdentifiers(string actionName)
        {
            // Removes every field whose ScdFieldType is not NotUsed, which includes a surrogate
            // key, and cleans the indexes that refer to those fields.
            var workingAction = GetWorkingAction(actionName);
            var afterAction = workingAction.CloneWithXmlSerialization();
            var afterItemData = GetItemData(workingAction);
            var afterDbLayout = afterItemData.DbLayout;
            var afterIndexList = afterItemData.Indexes;

            // Get the names of the records designators that currently exist
            var existingScdFields = afterDbLayout.DbFields.Where((item) => item.ScdFieldType != ScdFieldType.NotUsed)
                            .Select((item) => item.Name)
                            .ToList();

            // remove the existing scd field
            afterDbLayout.Fields.RemoveAll(x => existingScdFields.Contains(x.Name));
            // Indexes named like a removed field are dropped. The removed names are also stripped
            // from the include columns of every remaining index.
            afterIndexList.RemoveAll(x => existingScdFields.Contains(x.Name));
            afterIndexList.ForEach((item) =>
            {
                item.IncludeColumns.RemoveAll((x) =>
                {
                    return existingScdFields.Contains(x);
                });
            });

            // A single UpdateAction covers the field and index changes made above.
            UpdateAction(workingAction, afterAction);
        }

        /// <summary>
        /// Create an Effective date field
        /// </summary>
        private DbLayoutField CreateEffectiveDateField(FlowDocumentItemAction action) =>
            new DbLayoutField
            {
                Name = (action.Name + Strings.SuffixEffectiveDate),
                DataType = DataType.Date,
                DbDataTypeName = (Document.DbInfo == null ? new DatabaseInfo().GetProvider().DbTypeProcessor[CoreDbType.Date].Name : Document.DbInfo?.GetProvider().DbTypeProcessor[CoreDbType.Date].Name),
                ScdFieldType = ScdFieldType.EffectiveDate,
                Length = 6
            };

        /// <summary>
        /// Create an Expiration date field
        /// </summary>
        private DbLayoutField CreateExpirationDateField(FlowDocumentItemAction action) =>
            new DbLayoutField
            {
                Name = (action.Name + Strings.SuffixExpirationDate),
                DataType = DataType.Date,
                DbDataTypeName = (Document.DbInfo == null ? new DatabaseInfo().GetProvider().DbTypeProcessor[CoreDbType.Date].Name : Document.DbInfo?.GetProvider().DbTypeProcessor[CoreDbType.Date].Name),
                ScdFieldType = ScdFieldType.ExpirationDate,
                Length = 6
            };

        /// <summary>
        /// Create a Version number field
        /// </summary>
        private DbLayoutField CreateVersionNumberField(FlowDocumentItemAction action) =>
            new DbLayoutField
            {
                Name = (action.Name + Strings.SuffixVersionNumber),
                DataType = DataType.Integer,
                DbDataTypeName = (Document.DbInfo == null ? new DatabaseInfo().GetProvider().DbTypeProcessor[CoreDbType.Int32].Name : Document.DbInfo?.GetProvider().DbTypeProcessor[CoreDbType.Int32].Name),
                ScdFieldType = ScdFieldType.VersionNumber,
                Length = 10
            };

        /// <summary>
        /// Create Current Record Designator field
        /// </summary>
        public DbLayoutField CreateCurrentRecordDesignatorField(FlowDocumentItemAction action) =>
            new DbLayoutField
            {
                Name = (action.Name + Strings.SuffixCurrentRecordDesignator),
                DataType = DataType.Integer,
                DbDataTypeName = (Document.DbInfo == null ? new DatabaseInfo().GetProvider().DbTypeProcessor[CoreDbType.Boolean].Name : Document.DbInfo?.GetProvider().DbTypeProcessor[CoreDbType.Boolean].Name),
                ScdFieldType = ScdFieldType.WhetherActive,
                Length = 10,
                ActiveValue = "1",
                InactiveValue = "0"
            };

        #endregion Slowly Changing Dimension Methods

        #region Built-in Dimension Methods

        /// <summary>
        /// Establishes a relationship between an element and a built-in action
        /// </summary>
        /// <param name="actionName">The name of the child action of the relationship to be established</param>
        /// <param name="elementNames">The names of the child elements that will reference the built-in action</param>
        /// <param name="viewname">The name of the view the action being created is to be added to</param>
        /// <param name="dimensionType">The type of built-in action to which the relationship will be established</param>
        public void CreateBuiltInDimRelationship(string actionName, List<string> elementNames, string viewname, DimensionType dimensionType)
        {
            // Finds or creates the built-in dimension, then turns each listed child element into
            // an Int32 foreign key pointing at that dimension's primary key.
            FlowDocumentItemAction action;

            // The first action whose entity-table item data has the requested DimensionType is
            // reused. A new dimension is created only when none exists.
            var entity = Actions.OfType<FlowDocumentItemAction>()
                .Select((item) => item.ItemData)
                .OfType<DataModelItemDataEntityTable>()
                .FirstOrDefault(item => item.DimensionType == dimensionType);

            if (entity == null)
            {
                action = AddDimension(dimensionType);
            }
            else
            {
                // A reused dimension is added to the requested view. A new one comes from
                // AddDimension, which is not given the view.
                action = Actions[entity.Name];
                Document.AddToView(Txn, action, viewname);
            }

            // This cast requires the dimension's item data to be
            // DataModelItemDataBuiltInDimension.
            entity = (DataModelItemDataBuiltInDimension)action.ItemData;
            var pk = entity.DbFields.FirstOrDefault((item) => item.IsPrimaryKey);

            // With no primary key on the dimension, no relationship is built.
            if (pk == null)
            {
                return;
            }

            var childAction = GetWorkingAction(actionName);
            var childItemData = GetItemData(childAction);

            var fkElements = new List<FlowDocumentItemRelationship>();

            // A missing element, or one that is already a foreign key, ends the whole call with
            // return. No relationships from this call are then added, although elements handled
            // earlier keep their new type.
            foreach (var elementName in elementNames)
            {
                if (!childItemData.DbLayout.Fields.TryGet(elementName, out BaseField baseField))
                {
                    return;
                }

                var element = (DbLayoutField)baseField;

                if (element.IsForeignKey)
                {
                    return;
                }

                // The element is retyped to the provider's Int32 type, and its length, scale and
                // nullability flags are copied from that type.
                element.DataType = DataType.Integer;
                var dataType = DbInfo.GetProvider().DbTypeProcessor[CoreDbType.Int32];
                element.DbDataTypeName = dataType.Name;
                element.IsLengthRequired = dataType.IsLengthOrPrecisionRequired;
                element.IsLengthAllowed = dataType.IsLengthOrPrecisionSupported;
                element.IsDecimalAllowed = dataType.IsScaleSupported;
                element.AllowsNull = dataType.IsNullAllowed;
                element.CoreDbType = dataType.CoreDbType;

                // IsMandatory follows the nullability just copied. A child element that is its own
                // primary key makes the relationship Parent; any other element makes it
                // Referenced.
                var relationship = new FlowDocumentItemRelationship
                {
                    ParentActionName = action.Name,
                    ChildActionName = actionName,
                    ParentAlias = action.Name.GetUniqueName((alias) => !Actions.Contains(alias)),
                    ChildAlias = actionName.GetUniqueName((alias) => !Actions.Contains(alias)),
                    ParentId = action.UniqueId,
                    ChildId = childAction.UniqueId,
                    IsMandatory = !element.AllowsNull,
                    RelationshipType = element.IsPrimaryKey ? RelationshipType.Parent : RelationshipType.Referenced,
                };

                relationship.Elements.Add(new FlowDocumentRelationshipElement
                {
                    ParentElement = pk.Name,
                    ParentElementId = pk.UniqueId,
                    ChildElement = element.Name,
                    ChildElementId = element.UniqueId,
                });

                // The element is linked back by id to the new relationship and to the dimension's
                // key.
                element.RelationshipId = relationship.UniqueId;
                element.PrimaryKeyFieldId = pk.UniqueId;

                fkElements.Add(relationship);
            }

            // this ensures unique aliases only for connection being made
            // for all other relationships, unique aliases must already be established
            EnsureUniqueAliases(fkElements);
            // All collected relationships are added together, after their aliases have been
            // adjusted.
            AddRelationships(fkElements);
        }

        /// <summary>
        /// Creates a built-in action based on the dimension type passed
        /// </summary>
        /// <param name="dimensionType">The type of the built-in action to be created</param>
        /// <returns>The created action</returns>
        private FlowDocumentItemAction AddDimension(DimensionType dimensionType)
        {
            // Only Date and Time map to an action template and display string; any other value
            // yields null.
            FlowDocumentItemAction action = dimensionType switch
            {
                DimensionType.Date => new FlowDocumentItemAction(@"DimDate", Strings.DimDate1),
                DimensionType.Time => new FlowDocumentItemAction(@"DmTime", Strings.DimTime1),
                _ => null
            };

            var itemData = action?.ItemData as DataModelItemDataEntityTable;

            // The new dimension's item data gets the modifier's DbInfo before it is added.
            if (itemData != null)
            {
                itemData.DbInfo = DbInfo;
            }

            Document.AddAction(action, Txn);
            return action;
        }

        #endregion Built-in Dimension Methods

        #region Mini-Dimension Methods

        /// <summary>
        /// Create a mini-dimension, or a mini-dimension with an outrigger in a date dimension if there exists a date dimension
        /// 1) Remove all relationship single outbound relationships from facts to dimensions, or between normalized dimensions
        /// 2) Find all possible forward relationships
        /// 3) Remove the last relationship of each of those forward relationships
        /// 4) Re-add the relationship between the new parent and the previous end of the relationship path
        /// </summary>
        /// <param name="items">The selected relationships to remove from the entity</param>
        /// <param name="isDeleteRelationship">To delete the relationship or not.</param>
        public void CreateMiniDimensionOrMiniDimensionWithOutrigger(IEnumerable<FlowDocumentItemBase> items, bool isDeleteRelationship)
        {
            // Each selected relationship searches its own clone of RelationshipsByChild, so any
            // marks that GetNextPossibleFactPaths makes are discarded afterwards.
            var relationshipPaths = new List<List<FlowDocumentItemRelationship>>();

            // The explicit loop type casts every item, so any item that is not a
            // FlowDocumentItemRelationship throws InvalidCastException.
            foreach (FlowDocumentItemRelationship rel in items)
            {
                var clone = RelationshipsByChild.ToDictionary(x => x.Key, x => x.Value.CloneObject());
                relationshipPaths.AddRange(GetNextPossibleFactPaths(rel, clone));
            }

            foreach (var relationshipPath in relationshipPaths)
            {
                // Each path's last relationship is re-added with the path's first child as its
                // child. With isDeleteRelationship, the original last relationship is removed
                // first, which moves the link instead of duplicating it.
                if (isDeleteRelationship)
                {
                    Remove(relationshipPath.Last(), true);
                    AddRelationship(relationshipPath.Last(), relationshipPath.First().ChildActionName);
                }
                else
                {
                    AddRelationship(relationshipPath.Last(), relationshipPath.First().ChildActionName);
                }
            }
        }

        /// <summary>
        /// Moves elements to a new action and connects them with a foreign key
        /// </summary>
        /// <param name="elementNames">The names of the elements to move</param>
        /// <param name="newActionName">The name of the action to move the elements to</param>
        /// <param name="actionName">The name of the action where the elemensts are to be moved from</param>
        /// <param name="isDeleteFkRelationship">If this is true, when the specified relationships is no longer linked to any specified fields the FK relationship will be removed</param>
        public void ExtractElements(IEnumerable<string> elementNames, string newActionName, string actionName, bool isDeleteFkRelationship)
        {
            // Moves the chosen elements into a new entity, redirects the relationships that used
            // them, and links the new entity as the parent of the source.
            var names = elementNames.ToArray();
            var itemData = GetItemData(GetWorkingAction(actionName));

            // Each named element is cast to DbLayoutField.
            var elements = names.Select(elementName => (DbLayoutField)Document.GetElement(actionName, elementName)).ToArray();

            // Only elements that are neither primary nor foreign keys are deleted from the source,
            // using qualified names such as Orders.Status. Keys stay on the source.
            var effectedElementNames = elements.Where((item) => !item.IsPrimaryKey && !item.IsForeignKey)
                .Select((item) => $@"{actionName}.{item.Name}")
                .ToList();

            // Every non-foreign-key element is copied, primary keys included.
            var existingElementNames = elements.Where((item) => !item.IsForeignKey).Select((item) => item.Name);

            var entityType = itemData.EntityType;
            var schema = itemData.TableInfo.Schema;

            // The new entity takes the source's entity type and schema. The name it returns
            // replaces the requested name from here on.
            var newAction = AddEntity(newActionName, entityType, schema);

            newActionName = newAction.Name;

            CopyElements(actionName, existingElementNames, newActionName, null);
            // AddSystemGeneratedKey clears any copied primary key flags and makes its new key the
            // only primary key of the new entity.
            AddSystemGeneratedKey(newActionName);

            RemoveElements(effectedElementNames);

            // Relationships are snapshotted to a list, because the loop adds and removes
            // relationships.
            var relationships = Document.Relationships.GetAllForChildAction(actionName).ToList();
            foreach (var relationship in relationships)
            {
                // A relationship whose child elements include any moved name is copied onto the
                // new entity.
                if (relationship.Elements.Any((item) => names.Contains(item.ChildElement)))
                {
                    AddRelationship(relationship, newActionName);

                    // This is true only when the first element mapped by the relationship is both
                    // a primary and a foreign key; FirstOrDefault gives false when none match.
                    var remainingElements = elements
                        .Where((item) => relationship.Elements.Select(element => element.ChildElement).Contains(item.Name))
                        .Select(item => item.IsPrimaryKey && item.IsForeignKey)
                        .FirstOrDefault();

                    if (isDeleteFkRelationship && !remainingElements)
                    {
                        Remove(relationship, true);
                    }
                }
            }

            // The final link names only the parent and child objects, with no elements or aliases.
            AddRelationship(new FlowDocumentItemRelationship(new DbRelationship
            {
                ParentObjectName = newActionName,
                ChildObjectName = actionName
            }));
        }

        /// <summary>
        /// Connects a mini-dimension the next mini-dimension then the next fact
        /// </summary>
        /// <param name="dimName">The name of the Mini-dimension</param>
        public void ConnectToNextPossibleFact(string dimName)
        {
            // Applies the same path rerouting as mini-dimension creation, starting from every
            // relationship where dimName is the child.
            var relationshipPaths = new List<List<FlowDocumentItemRelationship>>();

            if (RelationshipsByChild.TryGetValue(dimName, out var relationships))
            {
                foreach (var rel in relationships)
                {
                    var clone = RelationshipsByChild.ToDictionary(x => x.Key, x => x.Value.CloneObject());
                    relationshipPaths.AddRange(GetNextPossibleFactPaths(rel.Relationship, clone));
                    // Visited is set on the real index entry after its search, while the search
                    // itself ran on a clone.
                    rel.Visited = true;
                }
            }

            foreach (var relationshipPath in relationshipPaths)
            {
                // Unlike the mini-dimension path, this removal passes false as Remove's second
                // argument.
                Remove(relationshipPath.Last(), false);
                AddRelationship(relationshipPath.Last(), relationshipPath.First().ChildActionName);
            }
        }

        #endregion Mini-Dimension Methods

        /// <summary>
        /// Adds a system generated key to dimensional tables
        /// </summary>
        /// <param name="actionName">The name of the Action that the System Generated Key will be added from</param>
        /// <param name="suffix">The suffix of the primary key in the entity based on entity name</param>
        public void AddSystemGeneratedKey(string actionName, string suffix = "Key")
        {
            // Follows the same sequence as AddSurrogateKey, with these differences: there is no
            // guard against an existing key, every parent relationship is taken without ghost
            // filtering, SCD types are left alone, and links are rebuilt through
            // BuildProposedRelationship.
            var workingAction = GetWorkingAction(actionName);
            var afterAction = workingAction.CloneWithXmlSerialization();
            var afterItemData = GetItemData(workingAction);
            var afterDbLayout = afterItemData.DbLayout;

            var relationships = Document.Relationships.GetAllForParentAction(actionName).ToArray();
            // The parent relationships are captured as an array before removal so that they can be
            // re-proposed after the layout update.
            relationships.ForEach(item => Remove(item, true));

            afterDbLayout.DbFields.Where((item) => item.IsSystemGenerated).ForEach((item) => item.IsSystemGenerated = false);
            afterDbLayout.DbFields.Where((item) => item.IsPrimaryKey).ForEach((item) => item.IsPrimaryKey = false);

            var newPk = CreateSystemGeneratedKeyField();
            newPk.Name = afterDbLayout.GetUniqueName(newPk.Name);

            afterDbLayout.Fields.Add(newPk);
            afterDbLayout.UpdateFieldDependencies(newPk);

            UpdateAction(workingAction, afterAction);
            // Self relationships are skipped. Every other relationship is re-proposed as
            // many-cardinality with its original ends, type and aliases.
            relationships.ForEach((existing) =>
            {
                if (existing.IsSelfRelationship)
                {
                    return;
                }

                var newRelationship = new DbRelationship()
                {
                    Cardinality = RelationshipCardinality.Many,
                    ParentObjectName = existing.ParentActionName,
                    ChildObjectName = existing.ChildActionName,
                    RelationshipType = existing.RelationshipType,
                    ChildAlias = existing.ChildAlias,
                    ParentAlias = existing.ParentAlias
                };

                BuildProposedRelationship(new FlowDocumentItemRelationship(newRelationship));
            });

            DbLayoutField CreateSystemGeneratedKeyField()
            {
                var tableName = afterItemData.TableInfo.Name;
                // The suffix casing follows the same rule as the surrogate key: an upper-case last
                // character turns Key into KEY.
                suffix = char.IsUpper(tableName[tableName.Length - 1]) ? suffix.ToUpper() : suffix;

                // The new field is marked as the primary key and as system-generated, with no SCD
                // type.
                return new DbLayoutField
                {
                    Name = tableName.Replace(" ", "_") + suffix,
                    DataType = DataType.Integer,
                    DbDataTypeName = (Document.DbInfo == null ? new DatabaseInfo().GetProvider().DbTypeProcessor[CoreDbType.Int64].Name : Document.DbInfo?.GetProvider().DbTypeProcessor[CoreDbType.Int64].Name),
                    IsPrimaryKey = true,
                    IsSystemGenerated = true
                };
            }
        }

        /// <summary>
        /// Adds a CDC audit field based on the transaction date field of the action
        /// </summary>
        /// <param name="actionName">The name of the action containing the transaction date field</param>
        public void AddCDCAuditField(string actionName)
        {
            // Adds a nullable copy of the transaction date field, typed like the date dimension's
            // Date field and marked as the CDC audit field.
            var workingAction = GetWorkingAction(actionName);
            var afterAction = workingAction.CloneWithXmlSerialization();
            var itemData = GetItemData(workingAction);
            var dbLayout = itemData.DbLayout;

            //Check if an audit field already exists
            var dbLayoutField = dbLayout.DbFields.Cast<DbLayoutField>()
                .FirstOrDefault(field => field.FactFieldType == FactFieldType.CdcAudit);

            // An existing audit field ends the call, so only one is ever added by this method.
            if (dbLayoutField != null)
            {
                return;
            }

            // The first field marked TransactionDate is the source; without one, nothing is added.
            var originalDateField = dbLayout.DbFields.Cast<DbLayoutField>()
                .FirstOrDefault(f => f.FactFieldType == FactFieldType.TransactionDate);

            if (originalDateField == null)
            {
                return;
            }

            // Uses the first concrete date dimension in the document, whose field named exactly
            // Date supplies the type. Without both the dimension and that field, nothing is added.
            var dateDimTable = Document.Actions.Where(a => a.ItemData is DataModelItemDataDateDimension).Select(a => (DataModelItemDataEntityTable)a.ItemData)
                .FirstOrDefault();

            if (dateDimTable == null)
            {
                return;
            }

            var dateDimDateKey = dateDimTable.DbLayout.DbFields.Cast<DbLayoutField>()
                .FirstOrDefault(f => f.Name == "Date");

            if (dateDimDateKey == null)
            {
                return;
            }

            // Example: source field OrderDate yields OrderDate_CDC. ColumnName keeps that name
            // even if GetUniqueName below changes Name.
            var newField = new DbLayoutField
            {
                Name = $"{originalDateField.Name}_CDC",
                ColumnName = $"{originalDateField.Name}_CDC",
                DataType = dateDimDateKey.DataType,
                CoreDbType = dateDimDateKey.CoreDbType,
                DbDataTypeName = dateDimDateKey.DbDataTypeName,
                Length = dateDimDateKey.Length,
                DecimalLength = dateDimDateKey.DecimalLength,
                AllowsNull = true,
                FactFieldType = FactFieldType.CdcAudit,
            };

            newField.Name = dbLayout.GetUniqueName(newField.Name);

            dbLayout.Fields.Add(newField);
            dbLayout.UpdateFieldDependencies(newField);
            UpdateAction(workingAction, afterAction);
        }

        /// <summary>
        /// The base removal runs first, then the aggregates built on the action.
        /// </summary>
        protected override void RemoveDependentActions(FlowDocumentItemAction action)
        {
            base.RemoveDependentActions(action);

            RemoveAggregatesForAction(action);
        }

        private void RemoveAggregatesForAction(FlowDocumentItemAction action)
        {
            // Only entity tables of type Table can have dependent aggregates removed here.
            if (!(action.ItemData is DataModelItemDataEntityTable entityTable) || entityTable.EntityType != DataModelEntityType.Table)
            {
                return;
            }

            // The relationships are snapshotted with ToArray, because removing aggregates changes
            // the relationship collection.
            var aggregateEntityRelationships = Relationships.GetAllForAction(action.Name)
                .Where(ParentOrChildIsDerivedEntity).ToArray();

            foreach (var relationship in aggregateEntityRelationships)
            {
                // The derived entity is taken to be the child of each matching relationship and is
                // looked up by that name.
                var aggregateEntity = Actions[relationship.ChildActionName];
                Remove(aggregateEntity);
            }
        }

        /// <summary>
        /// Returns null when no field is marked as the surrogate key. The batch AddSurrogateKey
        /// uses this to skip actions that already have one.
        /// </summary>
        private DbLayoutField GetSurrogateKeyField(FlowDocumentItemAction action)
        {
            var itemData = GetItemData(action);

            return itemData.DbFields.FirstOrDefault(field => field.ScdFieldType == ScdFieldType.SurrogateKey);
        }
    }
}
