/*
 * Turns the entity model in a DataModelDocument into a fact and dimension model, limited to the
 * entities named in Options.EntitiesToUse. StartTask runs a fixed sequence of steps. It prunes
 * non-entities and self relationships, applies the types chosen in the options, then merges or
 * separates adjacent facts. It then connects configured dimensions, merges general entities and
 * types the rest by their place in the relationship graph. Last, it adds keys, version fields and
 * date/time relationships, and rebuilds indexes. Each change goes through a modifier with a
 * transaction from CreateTransaction, and the first transaction's id is kept so the undo stack can
 * merge them at the end.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    public class DimensionalModelBuilder : DataModelOperation
    {
        private readonly DataModelDocument Document;
        private readonly DimensionalModelBuilderOptions Options;
        /// <summary>
        /// Recomputed on every access from Document.Actions, keeping only actions named in
        /// Options.EntitiesToUse, so it reflects removals and merges made by earlier steps.
        /// </summary>
        private FlowDocumentActionList Actions => Document.Actions
            .Where(action => Options.EntitiesToUse.Contains(action.Name)).ToList<FlowDocumentActionList>();

        /// <summary>
        /// Recomputed on every access; a relationship is kept only when both its parent and its
        /// child are in Options.EntitiesToUse, so a link from an in-scope entity to an out-of-scope
        /// one is ignored by every step.
        /// </summary>
        private FlowDocumentRelationshipList Relationships => Document.Relationships
            .Where(rel => Options.EntitiesToUse.Contains(rel.ParentActionName) &&
            Options.EntitiesToUse.Contains(rel.ChildActionName)).ToList<FlowDocumentRelationshipList>();

        /// <summary>
        /// Relationships grouped by child action name, filled only by RebuildRelationshipsByAction;
        /// an action missing as a key has no parent in scope, which MergeGeneralEntities and
        /// DesignateEntityTypes rely on.
        /// </summary>
        private readonly Dictionary<string, List<FlowDocumentItemRelationship>> RelationshipsByChild = new();
        /// <summary>
        /// Wrapped relationships whose parent is not a fact, grouped by parent action name; filled
        /// only by RebuildRelationshipsByActionWithStatus.
        /// </summary>
        private readonly Dictionary<string, List<FlowDocumentItemRelationshipWithVisitedCheck>> RelationshipsByChildWithStatus = new();
        /// <summary>
        /// Relationships grouped by parent action name; a missing key means the action has no
        /// children in scope. It goes stale after any merge or removal until
        /// RebuildRelationshipsByAction runs again.
        /// </summary>
        private readonly Dictionary<string, List<FlowDocumentItemRelationship>> RelationshipsByParent = new();
        /// <summary>
        /// Id of the first transaction created in this run; it stays Guid.Empty until
        /// CreateTransaction runs once and is never overwritten after that.
        /// </summary>
        private Guid FirstTransaction = Guid.Empty;
        /// <summary>
        /// Maps collected during merges, keyed by the item data name of the child entity of each
        /// merge; one map is reused for every merge into the same child.
        /// </summary>
        public NamedObjectList<OltpToDimensionMap> OltpToDimensionMaps { get; } = new();
        public DimensionalModelBuilder(DataModelDocument document, DimensionalModelBuilderOptions options)
        {
            Options = options;
            Document = document;
        }

        public override string Description => "Dimensional Data Model Builder";

        private DatabaseInfo DbInfo => Document.DbInfo;

        /// <summary>
        /// Non-entities and self relationships go first so later graph checks see only entities.
        /// Types from options and fact merging or separation come before the general merge and
        /// automatic typing, which read the resulting graph. Field changes come after typing
        /// because they select dimensions and facts by type. Indexes are rebuilt once the fields
        /// exist, and the undo merge comes last so it covers every transaction of the run.
        /// </summary>
        public override void StartTask()
        {
            RemoveExtraAction();
            RemoveSelfRelationship();
            DesignateConfigureEntityType();
            ApplyFactOperations();
            ConnectConfigureDimensionToNextPossibleFact();
            MergeGeneralEntities();
            DesignateEntityTypes();
            ProcessDimensionEntities();
            ProcessFactEntities();
            BuildIndexes();
            MergeTransactionsInUndoStack();
            RaiseProgressEvent(Localizable.Messages.DimensionModelAddedSuccessfully.Text, severity: TraceSeverity.Normal);
        }
        /// <summary>
        /// Passes the id of the run's first transaction to the undo manager so it can merge the
        /// transactions on top of the stack from that one on.
        /// </summary>
        private void MergeTransactionsInUndoStack()
        {
            Document.UndoManager.MergeTopTransactions(FirstTransaction);
        }

        /// <summary>
        /// Each call makes a new transaction titled with the localized build text; only the first
        /// one's id is recorded.
        /// </summary>
        private FlowDocumentTransaction CreateTransaction()
        {
            var transaction = new FlowDocumentTransaction(Localizable.Strings.BuildDimensionModel);

            if (FirstTransaction == Guid.Empty)
            {
                FirstTransaction = transaction.UniqueId;
            }

            return transaction;
        }

        /// <summary>
        /// The cast throws when the action's item data is not an entity table, so this is used only
        /// on entity actions.
        /// </summary>
        private DataModelItemDataEntityTable GetItemData(string name)
        {
            var action = Actions[name];
            return (DataModelItemDataEntityTable)action.ItemData;
        }
        /// <summary>
        /// Adds a field to one entity in its own transaction and does nothing when the layout
        /// already has a field of that name; a second placeholder with the same name is skipped,
        /// not duplicated.
        /// </summary>
        private void AddField(DbLayoutField field, string actionName)
        {
            var itemData = GetItemData(actionName);
            if (itemData.DbLayout.Fields.Contains(field.Name))
            {
                return;
            }
            DbInfo.GetProvider().ChangeProvider(field, null);

            var modifier = new DataModelModifier(Document, CreateTransaction());

            modifier.AddElementToMultipleActions(new[] { actionName }, field);
            modifier.NotifyObservers();
        }

        /// <summary>
        /// Removes every in-scope action that is not an entity, one transaction per action; ToList
        /// fixes the selection before any removal happens.
        /// </summary>
        private void RemoveExtraAction()
        {
            foreach (var actionToRemove in Actions.Where(act => act.IsEntity == false).ToList())
            {
                var modifier = new DataModelModifier(Document, CreateTransaction());

                modifier.Remove(actionToRemove);
                modifier.NotifyObservers();
            }
        }

        /// <summary>
        /// All in-scope self relationships are removed together in one transaction.
        /// </summary>
        private void RemoveSelfRelationship()
        {
            RaiseProgressEvent(Localizable.Messages.RemovingAllSelfRelationShip.Text);
            var modifier = new DataModelModifier(Document, CreateTransaction());

            modifier.Remove(Relationships.Where(item => item.IsSelfRelationship), false);
            modifier.NotifyObservers();
        }

        /// <summary>
        /// Applies the per-entity choices: set to dimension, set to fact, or remove the entity when
        /// it is marked not to be processed and is still in scope. An option of any other type
        /// changes nothing.
        /// </summary>
        private void DesignateConfigureEntityType()
        {
            RaiseProgressEvent(Localizable.Messages.MarkingConfigureEntitiesType.Text);
            foreach (DimensionModelBuilderEntityOptions options in Options.EntityOptions)
            {
                var modifier = new DataModelModifier(Document, CreateTransaction());

                if (options.EntityOptionType == DimensionModelBuilderEntityOptionType.SetToDimension)
                {
                    Document.ChangeEntityType(modifier, options.Name, DataModelEntityType.Dimension);
                    continue;
                }

                if (options.EntityOptionType == DimensionModelBuilderEntityOptionType.SetToFact)
                {
                    Document.ChangeEntityType(modifier, options.Name, DataModelEntityType.Fact);
                    continue;
                }

                if (options.EntityOptionType == DimensionModelBuilderEntityOptionType.DoNotProcess)
                {
                    if (Actions.Contains(options.Name))
                    {
                        modifier.Remove(Actions[options.Name], true);
                    }

                    modifier.NotifyObservers();
                }
            }
        }

        /// <summary>
        /// Rebuilds the status map from the current relationships. Then, for each entity configured
        /// as a dimension, it asks the dimensional modifier to connect it to a following fact, one
        /// transaction per entity.
        /// </summary>
        private void ConnectConfigureDimensionToNextPossibleFact()
        {
            RaiseProgressEvent(Localizable.Messages.ConnectingConfigureDimensionToFacts.Text);
            RebuildRelationshipsByActionWithStatus();
            FindAllPossiblePathOfConfigureDimension();

            void FindAllPossiblePathOfConfigureDimension()
            {
                var configureDimensions = Options.EntityOptions.Where(opt => opt.EntityOptionType == DimensionModelBuilderEntityOptionType.SetToDimension)
                    .Select(opt => opt.Name);

                foreach (var item in configureDimensions)
                {
                    var modifier = new DataModelModifierDimensional(Document, CreateTransaction());
                    modifier.ConnectToNextPossibleFact(item);
                    modifier.NotifyObservers();
                }
            }
        }
        /// <summary>
        /// Repeats passes until one merges nothing. A candidate is a general entity that is never a
        /// child in scope and is the parent of exactly one relationship whose child is not a fact;
        /// it is merged with that child. Example: Region → Country, with Region never a child and
        /// Country not a fact, gives AttemptMerge(Region, Country).
        /// </summary>
        private void MergeGeneralEntities()
        {
            bool mergeHappened;
            do
            {
                mergeHappened = false;
                // Rebuilt once per pass, so later candidates in the same pass are judged on the
                // graph as it stood when the pass began.
                RebuildRelationshipsByAction();

                foreach (var action in Actions
                    .Where(item => item.IsGeneralEntity() && !RelationshipsByChild.ContainsKey(item.Name)).ToArray())
                {
                    var hasTarget = RelationshipsByParent.TryGetValue(action.Name, out var parentRelationships);
                    // Despite its name, this holds the child end of the single relationship where
                    // the action is the parent.
                    var parent = parentRelationships?.FirstOrDefault()?.ChildActionName;

                    // The checks short-circuit, so Actions[parent] is read only when the action
                    // has exactly one child relationship.
                    if (!hasTarget || parentRelationships?.Count != 1 || Actions[parent].IsFactEntity())
                    {
                        // Skipping here does not cancel a merge made earlier in the
                        // same pass; the loop still runs again.
                        continue;
                    }
                    else if (parent != null && AttemptMerge(action.Name, parent))
                    {
                            mergeHappened = true;
                    }
                }
            } while (mergeHappened);
        }

        /// <summary>
        /// Merging runs before separating, so when both options are set, separation only sees the
        /// fact-to-fact relationships whose merge was refused. When neither option is set, every
        /// fact-to-fact relationship is removed.
        /// </summary>
        private void ApplyFactOperations()
        {
            MergeAdjFactEntities();
            SeparateAdjFactEntities();

            if (!Options.MergeAdjacentFact && !Options.SeparateAdjacentFact)
            {
                RemoveFactToFactRelationships();
            }

            void RemoveFactToFactRelationships()
            {
                var factRelationships = Relationships.Where(rel => Actions[rel.ParentActionName].IsFactEntity() && Actions[rel.ChildActionName].IsFactEntity())
                       .ToList();

                if (factRelationships.Any())
                {
                    var modifier = new DataModelModifier(Document, CreateTransaction());
                    modifier.Remove(factRelationships, false);
                    modifier.NotifyObservers();
                }
            }

            // Gives each child fact the non-fact parents of its parent fact, then removes all
            // fact-to-fact links. Example: with Store → Sales and Sales → Returns, where both are
            // facts, Store → Returns is added and Sales → Returns is removed.
            void SeparateAdjFactEntities()
            {
                if (!Options.SeparateAdjacentFact)
                    return;

                var factRelationships = Relationships.Where(rel => Actions[rel.ParentActionName].IsFactEntity() && Actions[rel.ChildActionName].IsFactEntity()).ToList();

                if (!factRelationships.Any())
                    return;

                // Ids of the fact-to-fact relationships already handled. The list is recomputed
                // after each one from the live relationships minus these, so the loop ends once
                // each has been handled. Relationships added by the transfer have a non-fact
                // parent and never join it.
                List<Guid> visited = new();

                while (factRelationships.Count > 0)
                {
                    var nextFactRelationship = GetNextRelationship();
                    TransferParentRelationshipsToChildFact(nextFactRelationship);
                    visited.Add(nextFactRelationship.UniqueId);

                    factRelationships = Relationships.Where(rel => Actions[rel.ParentActionName].IsFactEntity() && Actions[rel.ChildActionName].IsFactEntity()
                    && !visited.Contains(rel.UniqueId)
                    ).ToList();
                }

                // Handled relationships are still in the document, so this removes every
                // fact-to-fact relationship left, in one transaction.
                var factRelationShipsLeft = Relationships
                    .Where(rel => Actions[rel.ParentActionName].IsFactEntity() && Actions[rel.ChildActionName].IsFactEntity())
                    .ToList();

                if (factRelationShipsLeft.Any())
                {
                    var modifier = new DataModelModifier(Document, CreateTransaction());
                    modifier.Remove(factRelationShipsLeft, false);
                    modifier.NotifyObservers();
                }

                // Works on a copy, narrowing it each round to relationships whose child is the
                // parent of the current pick, and returns the pick once nothing is left. Example:
                // with [B → C, A → B] it picks B → C, narrows to [A → B], picks A → B, narrows to
                // nothing and returns A → B.
                FlowDocumentItemRelationship GetNextRelationship()
                {
                    IList<FlowDocumentItemRelationship> factRelationshipsClone = XmlConverter.CloneObject(factRelationships);

                    while (true)
                    {
                        var grandMostParent = factRelationshipsClone.First();
                        factRelationshipsClone = factRelationshipsClone.Where(rel => rel.ChildActionName == grandMostParent.ParentActionName).ToList();

                        if (factRelationshipsClone.Count <= 0)
                            return grandMostParent;
                    }
                }
            }

            // Repeats passes until one merges nothing; each pass snapshots the current
            // fact-to-fact relationships and tries to merge parent with child for each one.
            void MergeAdjFactEntities()
            {
                if (!Options.MergeAdjacentFact)
                    return;

                bool mergeHappened;

                do
                {
                    mergeHappened = false;
                    foreach (var relationship in Relationships.Where(item => Actions[item.ParentActionName].IsFactEntity() && Actions[item.ChildActionName].IsFactEntity())
                        .ToArray())
                    {
                        if (AttemptMerge(relationship.ParentActionName, relationship.ChildActionName))
                        {
                            mergeHappened = true;
                        }
                    }
                } while (mergeHappened);
            }

            // Rebuilds the lookup maps and finds the relationships whose child is the parent fact.
            // For each one whose own parent is not a fact, it adds a matching relationship to the
            // child fact, one transaction each.
            void TransferParentRelationshipsToChildFact(FlowDocumentItemRelationship factRelationship)
            {
                RebuildRelationshipsByAction();

                if (RelationshipsByChild.TryGetValue(factRelationship.ParentActionName, out var parentRelationships))
                {
                    foreach (var parentRelationship in parentRelationships.Where(r => !Actions[r.ParentActionName].IsFactEntity()))
                    {
                        RaiseProgressEvent(string.Format(Localizable.Messages.AddingRelationshipBetweenP0andP1.Text, parentRelationship.ParentActionName, factRelationship.ChildActionName));
                        var modifier = new DataModelModifier(Document, CreateTransaction());
                        modifier.AddRelationship(parentRelationship, factRelationship.ChildActionName);
                        modifier.NotifyObservers();
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without changes when the document refuses the merge. Otherwise a parent
        /// configured as a fact in the options is first set back to general, then the merge runs
        /// with the child's map, created on first use.
        /// </summary>
        private bool AttemptMerge(string parentActionName, string childActionName)
        {
            if (Document.CanMerge(parentActionName, childActionName))
            {
                if (Options.EntityOptions[parentActionName].EntityOptionType == DimensionModelBuilderEntityOptionType.SetToFact)
                {
                    var modifier1 = new DataModelModifier(Document, CreateTransaction());
                    Document.ChangeEntityType(modifier1, parentActionName, DataModelEntityType.General);
                }

                RaiseProgressEvent(string.Format(Localizable.Messages.MergingEntitiesP0andP1.Text, parentActionName, childActionName));
                var oltpMap = GetOrCreate(GetItemData(childActionName));
                var merger = new DataModelEntityMerger(Document, CreateTransaction());
                merger.Merge(parentActionName, childActionName, oltpMap);
                merger.NotifyObservers();
                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns the map stored under the item data name, or creates one from the item data and
        /// stores it, so repeated merges into one child share a single map.
        /// </summary>
        private OltpToDimensionMap GetOrCreate(DataModelItemDataEntityTable itemData)
        {
            if (OltpToDimensionMaps.TryGet(itemData.Name, out var map))
            {
                return map;
            }

            map = new OltpToDimensionMap(itemData);
            OltpToDimensionMaps[itemData.Name] = map;
            return map;
        }

        /// <summary>
        /// A general entity with no parent in scope, or with a child that is a fact, becomes a
        /// dimension. Otherwise one with no children becomes a fact, and one with parents and
        /// non-fact children stays general. Example: Customer → Order makes Customer a dimension
        /// and Order a fact.
        /// </summary>
        private void DesignateEntityTypes()
        {
            RaiseProgressEvent(Localizable.Messages.MarkingEntitiesType.Text);
            RebuildRelationshipsByAction();

            foreach (var action in Actions.Where(item => item.IsGeneralEntity()))
            {
                if (!RelationshipsByChild.ContainsKey(action.Name) || IsChildContainsFact(action.Name))
                {
                    var modifier = new DataModelModifier(Document, CreateTransaction());
                    Document.ChangeEntityType(modifier, action.Name, DataModelEntityType.Dimension);
                    
                    continue;
                }

                if (!RelationshipsByParent.ContainsKey(action.Name))
                {
                    var modifier = new DataModelModifier(Document, CreateTransaction());
                    Document.ChangeEntityType(modifier, action.Name, DataModelEntityType.Fact);
                }
            }

            // True when the action has at least one child relationship whose child is a fact;
            // false when it has none.
            bool IsChildContainsFact(string actionName)
            {
                RelationshipsByParent.TryGetValue(actionName, out var childRelationships);

                if (childRelationships is not null &&
                    childRelationships.Any(item => Actions[item.ChildActionName].IsFactEntity()))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Each in-scope user dimension is processed by name.
        /// </summary>
        private void ProcessDimensionEntities()
        {
            Actions
                .Where(action => action.IsUserDimension())
                .Select(item => item.Name)
                .ForEach(ProcessDimensionEntity);
        }
        /// <summary>
        /// Runs surrogate key, version fields, placeholder field, then business key marking, each
        /// gated by its own option.
        /// </summary>
        private void ProcessDimensionEntity(string actionName)
        {
            RaiseProgressEvent(string.Format(Localizable.Messages.ProcessingDimensionEntityP0.Text, actionName));

            void AddSurrogateKey()
            {
                if (!Options.AddSurrogateKey)
                    return;

                var itemData = GetItemData(actionName);
                if (itemData.DbLayout.HasSurrogateKey)
                {
                    return;
                }
                RaiseProgressEvent(string.Format(Localizable.Messages.AddingSurrogateFieldToP0.Text, actionName));
                var modifier = new DataModelModifierDimensional(Document, CreateTransaction());
                modifier.AddSurrogateKey(actionName, Options.SurrogateKeySuffix);
                modifier.NotifyObservers();
            }

            // Only one kind of version field is added, by precedence: a current record designator
            // wins over a version number, which wins over dates. Effective and expiration dates
            // can both be added. The modifier is created and notified even when no option is set.
            void AddVersionRelated()
            {
                var modifier = new DataModelModifierDimensional(Document, CreateTransaction());

                if (Options.AddCurrentRecordDesignator)
                {
                    modifier.AddRowIdentifier(actionName, Options.CurrentRecordDesignatorFieldName, ScdFieldType.WhetherActive);
                }
                else if (Options.AddVersionNumber)
                {
                    modifier.AddRowIdentifier(actionName, Options.VersionNumberFieldName, ScdFieldType.VersionNumber);
                }
                else if (Options.AddEffectiveDate || Options.AddExpirationDate)
                {
                    if (Options.AddEffectiveDate)
                        modifier.AddRowIdentifier(actionName, Options.EffectiveDateFieldName, ScdFieldType.EffectiveDate);

                    if (Options.AddExpirationDate)
                        modifier.AddRowIdentifier(actionName, Options.ExpirationDateFieldName, ScdFieldType.ExpirationDate);
                }

                modifier.NotifyObservers();
            }

            // Adds an integer placeholder field marked as a placeholder dimension field, with
            // matching name and column name.
            void AddPlaceholder()
            {
                if (!Options.AddPlaceholder)
                    return;

                var field = new DbLayoutField()
                {
                    Name = Options.PlaceholderFieldName,
                    ColumnName = Options.PlaceholderFieldName,
                    DataType = DataType.Integer,
                    CoreDbType = CoreDbType.Int32,
                    ScdFieldType = ScdFieldType.PlaceHolderDimension,
                };

                AddField(field, actionName);
            }

            // Runs only when surrogate keys are off, so the primary keys are marked as the
            // business keys instead.
            void SetPrimaryKeyAsBusinessKey()
            {
                if (Options.AddSurrogateKey)
                    return;

                RaiseProgressEvent(string.Format(Localizable.Messages.MarkingPrimaryKeysAsBusinessKeysToP0.Text, actionName));
                var modifier = new DataModelModifierDimensional(Document, CreateTransaction());
                modifier.MarkPrimaryKeysAsBusinessKeys(actionName);
                modifier.NotifyObservers();
            }

            AddSurrogateKey();
            AddVersionRelated();
            AddPlaceholder();
            SetPrimaryKeyAsBusinessKey();
        }

        /// <summary>
        /// Each in-scope fact entity is processed in turn.
        /// </summary>
        private void ProcessFactEntities()
        {
            Actions
                .Where(action => action.IsFactEntity())
                .ForEach(ProcessFactEntity);
        }

        /// <summary>
        /// The system key is added first, then fields are dropped by type, and only after that are
        /// the entity's Date fields read for the dimension relationships. With NumericFactFieldOnly
        /// set, the drop step also covers fields of type Date.
        /// </summary>
        private void ProcessFactEntity(FlowDocumentItemAction action)
        {
            RaiseProgressEvent(string.Format(Localizable.Messages.ProcessingFactEntityP0.Text, action.Name));

            AddSystemGeneratedKey();
            DropNonNumericFields();
            BuildDimensionRelationships(GetItemData(action.Name).DbFields.Where(item => item.DataType == DataType.Date).ToArray());

            void DropNonNumericFields()
            {
                if (!Options.NumericFactFieldOnly)
                    return;

                var itemData = GetItemData(action.Name);
                // Builds references of the form entity.field, such as Sales.Comment, for fields of
                // the listed types; they are all removed in one transaction.
                var nonNumericFields = itemData.DbLayout.DbFields
                    .Where(item => item.DataType == DataType.Boolean || item.DataType == DataType.Date || item.DataType == DataType.DateTimeWithOffset
                        || item.DataType == DataType.Guid || item.DataType == DataType.String || item.DataType == DataType.Integer)
                    .Select(item => string.Format("{0}.{1}", action.Name, item.Name));

                if (!nonNumericFields.Any())
                    return;


                RaiseProgressEvent(Localizable.Messages.RemovingNonNumericFields.Text);
                var modifier = new DataModelModifier(Document, CreateTransaction());
                modifier.RemoveElements(nonNumericFields);
                modifier.NotifyObservers();
            }

            void AddSystemGeneratedKey()
            {
                if (!Options.AddSystemGeneratedKey)
                    return;

                RaiseProgressEvent(string.Format(Localizable.Messages.AddingSystemGeneratedPrimaryKeyToP0.Text, action.Name));
                var modifier = new DataModelModifierDimensional(Document, CreateTransaction());
                modifier.AddSystemGeneratedKey(action.Name,"Key");
                modifier.NotifyObservers();
            }

            // Every enabled option adds its own relationships for each Date field, so enabling
            // several options creates several relationships for the same field.
            void BuildDimensionRelationships(DbLayoutField[] fields)
            {
                AddDateDimensionRelationship();
                AddTimeDimensionRelationship();
                AddDateTimeDimensionRelationship();

                void AddDateDimensionRelationship()
                {
                    if (!Options.BuildDateDimensionRelationships)
                        return;

                    fields.ForEach(item =>
                    {
                        RaiseProgressEvent(string.Format(Localizable.Messages.ReplacingDateFieldP0InEntityP1WithRelationShipToDateDimension.Text, item.Name, action.Name));
                        CreateDimRelationship(DimensionType.Date, item.Name);
                    });
                }

                void AddTimeDimensionRelationship()
                {
                    if (!Options.BuildTimeDimensionRelationships)
                        return;

                    fields.ForEach(item =>
                    {
                        RaiseProgressEvent(string.Format(Localizable.Messages.ReplacingDateFieldP0InEntityP1WithRelationShipToTimeDimension.Text, item.Name, action.Name));
                        CreateDimRelationship(DimensionType.Time, item.Name);
                    });
                }

                void AddDateTimeDimensionRelationship()
                {
                    if (!Options.BuildDateTimeDimensionRelationships)
                        return;

                    // For each Date field, adds a copy named after it with the localized Time text
                    // appended. It then relates the original field to the Date dimension and the
                    // copy to the Time dimension.
                    fields.ForEach(item =>
                    {
                        RaiseProgressEvent(string.Format(Localizable.Messages.AddingTimeFieldP0InEntity.Text, item.Name));
                        
                        var timeEntity = new DbLayoutField(item)
                        {
                            Name = item.Name + Localizable.Strings.Time,
                        };
                        
                        // The column name is set after construction so it matches the new name.
                        timeEntity.ColumnName = timeEntity.Name;

                        AddField(timeEntity, action.Name);

                        RaiseProgressEvent(string.Format(Localizable.Messages.ReplacingDateFieldP0InEntityP1WithRelationShipToDateDimension.Text, item.Name, action.Name));
                        CreateDimRelationship(DimensionType.Date, item.Name);

                        RaiseProgressEvent(string.Format(Localizable.Messages.ReplacingDateFieldP0InEntityP1WithRelationShipToTimeDimension.Text, item.Name, action.Name));
                        CreateDimRelationship(DimensionType.Time, timeEntity.Name);
                    });
                }

                // Relates the entity's named field to the built-in dimension of the given type in
                // the document's selected view, in its own transaction.
                void CreateDimRelationship(DimensionType dimensionType, string itemName)
                {
                    var modifier = new DataModelModifierDimensional(Document, CreateTransaction());
                    modifier.CreateBuiltInDimRelationship(action.Name, [itemName], Document.SelectedView, dimensionType);
                    modifier.NotifyObservers();
                }
            }
        }

        /// <summary>
        /// Skips Date and Time dimensions and strips every non-primary-key index from the other
        /// entities. It then generates indexes for them with the document's dimensional index
        /// options. An exception from generation is reported as a progress message and not
        /// rethrown.
        /// </summary>
        private void BuildIndexes()
        {
            RaiseProgressEvent(Localizable.Messages.RemovingAllIndexesForEachEntity.Text);
            // This query is lazy: it is enumerated twice, and each time Actions is read again.
            var actionsForIndexing = Actions.Where(item => !item.IsDateDimension() && !item.IsTimeDimension());

            foreach (var action in actionsForIndexing)
            {
                var itemData = (DataModelItemDataEntityTable)action.ItemData;
                // ToList snapshots the indexes first, since they are removed from the same
                // collection. Removal works directly on the item data, not through a modifier
                // transaction.
                var indexCollection = itemData.Indexes.Where(item => !item.IsPrimaryKeyConstraint).ToList();

                indexCollection.ForEach(index => itemData.Indexes.Remove(index.Name, index.UniqueId));
            }

            RaiseProgressEvent(Localizable.Messages.CreatingIndexesForEachEntity.Text);
            try
            {
                var indexer = new DataModelIndexGenerator(Document, Document.DimensionalModelSettings.IndexOptions);
                indexer.BuildAutoIndexes(actionsForIndexing.Select(item => item.Name));
            }
            catch (Exception ex)
            {
                RaiseProgressEvent(ex.Message);
            }
        }
        /// <summary>
        /// Refills both maps from the current Relationships. Each relationship goes into its
        /// parent's list and its child's list, and actions with no relationships get no key.
        /// </summary>
        private void RebuildRelationshipsByAction()
        {
            RelationshipsByParent.Clear();
            RelationshipsByChild.Clear();

            foreach (var item in Relationships)
            {
                if (!RelationshipsByParent.TryGetValue(item.ParentActionName, out var parentList))
                {
                    parentList = new();
                    RelationshipsByParent[item.ParentActionName] = parentList;
                }

                parentList.Add(item);

                if (!RelationshipsByChild.TryGetValue(item.ChildActionName, out var childList))
                {
                    childList = new();
                    RelationshipsByChild[item.ChildActionName] = childList;
                }

                childList.Add(item);
            }
        }

        /// <summary>
        /// Only relationships whose parent is not a fact are kept, grouped under the parent's name.
        /// </summary>
        private void RebuildRelationshipsByActionWithStatus()
        {
            RelationshipsByChildWithStatus.Clear();

            foreach (var item in Relationships)
            {
                if (!Actions[item.ParentActionName].IsFactEntity())
                {
                    var relationship = new FlowDocumentItemRelationshipWithVisitedCheck { Relationship = item };

                    if (!RelationshipsByChildWithStatus.ContainsKey(item.ParentActionName))
                    {
                        RelationshipsByChildWithStatus[item.ParentActionName] = new List<FlowDocumentItemRelationshipWithVisitedCheck>();
                    }

                    RelationshipsByChildWithStatus[item.ParentActionName].Add(relationship);
                }
            }
        }
    }
}
