using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Humanizer;

namespace Selmerel.Transfer.DataVault
{
    /// <summary>
    /// A class to create raw vault entities.
    /// </summary>
    public class RawVaultEntityCreator
    {
        private DataModelDocument Document { get; }
        private static string KeySuffix => "_Key";
        private RelationshipSideEffectsHandler Modifier { get; }
        private DataVaultEntityBuilder Builder { get; }
        private FlowDocumentTransaction Transaction { get; }
        private DataModelTraverser<DataModelItemDataEntityTable> Traverser { get; }

        /// <summary>
        /// Default options for entity-specific names, suffixes, and other metadata.
        /// </summary>
        public DataVaultModelBuilderOptions Options { get; } = new DataVaultModelBuilderOptions();

        /// <summary>
        /// Initializes a new instance of the <see cref="RawVaultEntityCreator"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="modifier">The modifier.</param>
        public RawVaultEntityCreator(DataModelDocument document, DataModelModifier modifier)
        {
            // The document is checked before anything else because the builder and side-effects
            // handler both capture it; modifier is not checked and fails on its Txn.
            Document = document ?? throw new ArgumentNullException(nameof(document));
            Builder = new DataVaultEntityBuilder(Document, modifier);
            Modifier = new RelationshipSideEffectsHandler(Document, modifier);
            Transaction = modifier.Txn;
            // The builder must share the modifier's transaction so every entity added here lands
            // in one undoable unit.
            Builder.SetFirstTransaction(Transaction);
            Traverser = new(Document);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawVaultEntityCreator"/> class.
        /// </summary>
        /// <param name="document">The document</param>
        /// <param name="options">The options.</param>
        /// <param name="description">Description of the transaction</param>
        public RawVaultEntityCreator(
            DataModelDocument document,
            DataVaultModelBuilderOptions options,
            string description = "Creating Raw Vault Entities"
        )
            : this(document, description)
        {
            // Runs after the chained constructor, so the default options instance is replaced only
            // once construction succeeded.
            Options = options ?? throw new ArgumentNullException(nameof(options));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawVaultEntityCreator"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="options">The options.</param>
        /// <param name="modifier">The modifier.</param>
        public RawVaultEntityCreator(DataModelDocument document, DataVaultModelBuilderOptions options, DataModelModifier modifier)
            : this(document, modifier)
        {
            Options = options ?? throw new ArgumentNullException(nameof(options));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawVaultEntityCreator"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        public RawVaultEntityCreator(DataModelDocument document, string description)
            : this(document, new DataModelModifier(document, description)) { }

        /// <summary>
        /// Adds the hub.
        /// </summary>
        /// <param name="generalAction">The general action.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">No business keys found for Hub</exception>
        public FlowDocumentItemAction AddHub(FlowDocumentItemAction generalAction)
        {
            var general = GetGeneralEntity(generalAction);
            var name = FormatName(general.Name, Options.HubNameAddition);
            var hubAction = Builder.AddEntity(name, DataModelEntityType.DvHub, generalAction);
            var hubEntity = (DataModelItemDataEntityTable)hubAction.ItemData;
            AddOptionalKeys(); //Optional
            /* NRV-16293
            * When a primary key in the general entity exists as a foreign key to another entity, it is not included in the business keys collection.
            * Because a primary key is used to create the business key.
            * We are using the primary key as the business key instead of the foreign key if no business keys have been identified in order to add the necessary business key.
            */
            var primaryKeys = general.DbLayout.PrimaryKeyFields.ToList();
            // Primary keys that are also foreign keys are skipped as business keys, but if every
            // primary key is a foreign key they are all used instead, so a hub built from a pure
            // association table still gets business keys.
            var businessKeys = primaryKeys.Where(pk => !pk.IsForeignKey).ToList();

            if (!businessKeys.Any())
                businessKeys = primaryKeys;

            // Reached only when the general entity has no primary key at all; a hub without a
            // business key cannot be built.
            if (!businessKeys.Any())
                throw new Exception(string.Format(Strings.NoBusinessKeysFoundForHubP0, name));

            // The column name is kept as in the general entity so staging columns map to the hub's
            // business keys by name.
            businessKeys.ForEach(pk => Builder.AddField(
                pk, hubEntity, new(scdFieldType: ScdFieldType.BusinessKey, removeConstraints: false, columnNameOverride: pk.Name)));

            // The hash key is added after the business keys; its column is the hub name plus
            // "_Key", for example "CustomerHub_Key".
            AddPrimaryKey(hubEntity);
            return hubAction;

            void AddOptionalKeys()
            {
                //Optional
                if (Options.AddFirstLoadedDateToHubs)
                    Builder.AddEntityLoadDtsKey(hubEntity, false);

                //Optional
                if (Options.AddLoadSourceFieldToHubs)
                    Builder.AddEntityLoadSourceKey(hubEntity);
            }
        }

        /// <summary>
        /// Adds the link.
        /// </summary>
        /// <param name="hubActions">The hub actions.</param>
        /// <param name="linkName">Name of the link.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        public FlowDocumentItemAction AddLink(List<FlowDocumentItemAction> hubActions, string linkName = null)
        {
            var hubEntities = hubActions.Select(action => (DataModelItemDataEntityTable)action.ItemData).ToList();

            // Every action must hold a hub; a non-table item would already fail on the cast above.
            if (hubEntities.Any(hub => hub.EntityType != DataModelEntityType.DvHub))
                throw new ArgumentException(Messages.OnlyHubsCanFormLinks.Text, nameof(hubActions));

            //Optional, link name derived from hub action names if not provided
            if (linkName == null)
            {
                // Hub names are joined without a separator, for example hubs "A" and "B" with
                // addition "_Link" give "AB_Link" once any trailing addition is stripped from the
                // joined name.
                linkName = FormatName(string.Join("", hubEntities.Select(hub => hub.Name)), Options.LinkNameAddition);
            }

            // The link is placed relative to the first hub action, so hubActions must not be
            // empty.
            var linkAction = Builder.AddEntity(linkName, DataModelEntityType.DvLink, hubActions.First());
            var linkEntity = (DataModelItemDataEntityTable)linkAction.ItemData;

            void AddOptionalKeys()
            {
                //Optional
                if (Options.AddFirstLoadedDateToLinks)
                    Builder.AddEntityLoadDtsKey(linkEntity, false, false);

                //Optional
                if (Options.AddLoadSourceFieldToLinks)
                    Builder.AddEntityLoadSourceKey(linkEntity);
            }

            AddOptionalKeys();
            AddPrimaryKey(linkEntity);

            foreach (var hub in hubEntities)
            {
                var relationship = Builder.GetRelationship(linkEntity, hub);
                // Each hub relationship is mandatory so every link row must reference all of its
                // hubs.
                relationship.IsMandatory = true;
                Modifier.AddRelationship(relationship, info => true);
            }
            // Roles are assigned once after all relationships so the foreign key fields added for
            // every hub are covered.
            Modifier.AssignRelevantRolesToSideAffectFields();
            return linkAction;
        }

        /// <summary>
        /// Adds the satellite.
        /// </summary>
        /// <param name="generalAction">The general action.</param>
        /// <param name="hubOrLink">The hub or link.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        public FlowDocumentItemAction AddSatellite(FlowDocumentItemAction generalAction, FlowDocumentItemAction hubOrLink)
        {
            if (hubOrLink.ItemData is not DataModelItemDataEntityTable relatedEntity)
                throw new ArgumentException(Messages.EntityIsNotCompatibleWithDataModels.Text, nameof(hubOrLink));

            // Satellites may only hang off hubs or links; a general or satellite entity is
            // rejected here.
            if (relatedEntity is not { EntityType: DataModelEntityType.DvHub or DataModelEntityType.DvLink })
                throw new ArgumentException(Messages.OnlyHubsAndLinksCanHaveSatellites.Text, nameof(hubOrLink));

            var general = GetGeneralEntity(generalAction);
            var name = FormatName(general.Name, Options.SatelliteNameAddition);
            var satelliteAction = Builder.AddEntity(name, DataModelEntityType.DvSatellite, hubOrLink);
            var satelliteEntity = (DataModelItemDataEntityTable)satelliteAction.ItemData;

            // Keys are left out because the satellite gets its parent's key through the
            // identifying relationship below.
            general.DbLayout.DbFields
                .Where(item => !item.IsPrimaryKey && !item.IsForeignKey)
                .ForEach(item =>
                   Builder.AddField(item, satelliteEntity,
                       new(scdFieldType: ScdFieldType.SatelliteField, removeConstraints: false)));

            var relationship = Builder.GetRelationship(satelliteEntity, relatedEntity);
            relationship.IsIdentifying = true;
            relationship.IsMandatory = true;
            Modifier.AddRelationship(relationship, info => true);
            Modifier.AssignRelevantRolesToSideAffectFields();

            //Add a primary key + orchestration field as a unique index.
            var orchestrationFieldInsertedWhileAddingRelationship = Modifier.FieldsAdded
                .FirstOrDefault()?.Field;

            if (orchestrationFieldInsertedWhileAddingRelationship is DbLayoutField dbLayoutField)
            {
                dbLayoutField.IsPrimaryKey = true;
                satelliteEntity.AddIndex(dbLayoutField, true);
            }

            //Optional
            if (Options.AddLoadedDateToSatellites)
                Builder.AddEntityLoadDtsKey(satelliteEntity, true);

            //Optional
            if (Options.AddLoadSourceFieldToSatellites)
                Builder.AddEntityLoadSourceKey(satelliteEntity);

            //Optional
            if (Options.AddRecordHashToSatellites)
            {
                // The record hash column name comes from the RecordHash description in Pascal
                // case.
                var hashKeyField = DataVaultEntityBuilder.GetHashKeyField(
                    ScdFieldType.SatelliteHash.GetDescription().Pascalize(), satelliteEntity.DbInfo);

                Builder.AddField(hashKeyField, satelliteEntity,
                    new(false, ScdFieldType.SatelliteHash, false));
            }

            return satelliteAction;
        }

        /// <summary>
        /// Splits the satellite.
        /// </summary>
        /// <param name="satelliteToSplit">The satellite to split.</param>
        /// <param name="elementsToExtract">The elements to extract.</param>
        /// <param name="newSatName">New name of the sat.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void SplitSatellite(DataModelItemDataEntityTable satelliteToSplit, List<string> elementsToExtract, string newSatName)
        {
            // Hubs are looked up before links, so a satellite connected to both is split onto its
            // hub.
            var parentEntity = Traverser.GetConnectedEntities(satelliteToSplit, DataModelEntityType.DvHub).FirstOrDefault()
                      ?? Traverser.GetConnectedEntities(satelliteToSplit, DataModelEntityType.DvLink).FirstOrDefault()
                      ?? throw new InvalidOperationException(Messages.SatelliteIsNotConnectedToHubOrLink.Text);

            var allFields = satelliteToSplit.DbLayout.Fields.Cast<DbLayoutField>().ToList();

            // Names are matched exactly; names not present in the satellite are ignored.
            var fieldsToExtract = allFields.Where(f => elementsToExtract.Contains(f.Name)).ToList();

            var newAction = GetNewEntity(newSatName, schema: satelliteToSplit.TableInfo.Schema);
            var newSatellite = (DataModelItemDataEntityTable)newAction.ItemData;

            //Because only a few columns are to be moved to the new satellite
            newSatellite.DbLayout.Fields.AddRange(fieldsToExtract);
            // The parent must be stored under its entity name in the document actions, or the
            // indexer fails.
            AddSatellite(newAction, Document.Actions[parentEntity.Name]);

            //Remove the fields from the old satellite
            Builder.ClearFields(satelliteToSplit, allFields.Where(f => elementsToExtract.Contains(f.Name)));
        }

        /// <summary>
        /// Gets the new entity.
        /// </summary>
        /// <param name="actionName">Name of the action.</param>
        /// <param name="dataModelEntityType"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        public FlowDocumentItemAction GetNewEntity(string actionName, DataModelEntityType dataModelEntityType = DataModelEntityType.General, string schema = "")
        {
            var action = new FlowDocumentItemAction("DmTable", actionName);

            // Only a table item data is configured; any other item type is returned unchanged.
            if (action.ItemData is DataModelItemDataEntityTable table)
            {
                table.DbInfo = Document.DbInfo;
                table.EntityType = dataModelEntityType;
                table.TableInfo.Schema = schema;
            }

            return action;
        }

        /// <summary>
        /// Adds the primary key.
        /// </summary>
        /// <param name="entity">The entity.</param>
        private void AddPrimaryKey(DataModelItemDataEntityTable entity, DbLayoutField keyToCopy = null)
        {
            entity = entity ?? throw new ArgumentNullException(nameof(entity));
            var columnName = entity.Name + KeySuffix;
            var dbInfo = entity.DbInfo;

            // When a key to copy is given it is reused instead of generating a new hash key, and
            // that flag is passed on to the field options.
            var keyToAdd = keyToCopy ?? DataVaultEntityBuilder.GetHashKeyField(columnName, dbInfo);

            var scdFieldType = ScdFieldTypeHelper.GetPrimaryFieldType(entity.EntityType);

            var field = Builder.AddField(keyToAdd, entity, new(true, scdFieldType, keyToCopy is not null));

            // The primary key is backed by a unique index.
            entity.AddIndex(field);
        }

        /// <summary>
        /// Formats the name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="suffix">The suffix.</param>
        /// <returns></returns>
        public string FormatName(string name, string suffix)
        {
            return StripAddendum(name) + suffix;
        }

        /// <summary>
        /// Strips the addendum.
        /// </summary>
        /// <param name="actionName">Name of the action.</param>
        /// <returns></returns>
        public string StripAddendum(string actionName)
        {
            // Only the first matching addition is stripped, in link, hub, satellite order, so a
            // name ending in two additions loses just one.
            foreach (var addendum in GetAllAddenda().ToList().Where(actionName.EndsWith))
                return StripKeyword(actionName, addendum);

            return actionName;
        }

        /// <summary>
        /// Gets all addenda.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetAllAddenda()
        {
            return [Options.LinkNameAddition, Options.HubNameAddition, Options.SatelliteNameAddition];
        }

        /// <summary>
        /// Strips the keyword.
        /// </summary>
        /// <param name="actionName">Name of the action.</param>
        /// <param name="keyword">The keyword.</param>
        /// <returns></returns>
        public static string StripKeyword(string actionName, string keyword)
        {
            // An empty keyword matches every name and strips nothing, since the slice removes zero
            // characters.
            if (!actionName.EndsWith(keyword))
                return actionName;
            string safeName = actionName;
            int istrlength = keyword.Length;
            // For "CustomerHub" and keyword "Hub" this removes the last 3 characters, giving
            // "Customer".
            var strippedName = safeName[..^istrlength];
            return strippedName;
        }

        /// <summary>
        /// Gets the general entity.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        private static DataModelItemDataEntityTable GetGeneralEntity(FlowDocumentItemAction action)
        {
            // Only general entities are accepted as sources; hubs, links and satellites are
            // rejected.
            if (action.ItemData is not DataModelItemDataEntityTable general
                || general.EntityType != DataModelEntityType.General)
                throw new ArgumentException(Messages.EntityIsNotCompatibleWithDataModels.Text,
                    nameof(general.EntityType).Humanize());
            return general;
        }

        /// <summary>
        /// Applies this instance.
        /// </summary>
        public void Apply()
        {
            // Observers are notified only here, so changes made through this creator are not
            // announced until Apply is called.
            Builder.Modifier.NotifyObservers();
        }
    }
}
