/*
 * Checks raw Data Vault entities (hubs, links and satellites) against modelling rules and records
 * each problem on the shared FlowDocumentVerifier instead of stopping at the first one. Verify
 * first runs the checks common to all three types: the load fields, the data types of hash fields
 * and the surrogate hash key. It then branches to the checks for the entity's own type. The
 * type-specific checks read the model's relationships to confirm who may be parent or child. They
 * resolve parent entities through GetItemData, which records an error and rethrows when a parent
 * is not a table. VerifyForForwardEngineering is a narrower entry point that only checks
 * multi-active identifiers.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.DataVault
{
    public class RawVaultVerifier
    {
        private DataModelDocument Document { get; }
        private FlowDocumentVerifier Verifier { get; }
        /// <summary>
        /// The property calls GetGhostFilteredRelationships on every access, so nothing is cached
        /// between checks.
        /// </summary>
        private FlowDocumentRelationshipList Relationships =>
            Document.Relationships.GetGhostFilteredRelationships();

        public RawVaultVerifier(FlowDocumentVerifier verifier, DataModelDocument dataModel)
        {
            Verifier = verifier;
            Document = dataModel;
        }

        public void Verify(DataModelItemDataEntityTable entity)
        {
            VerifyLoadFieldsCountAndDataTypes(entity);
            VerifyHashFieldDataTypes(entity);
            VerifySurrogateHashKey(entity);

            // The common checks above have already added their errors before an unsupported entity
            // type makes this switch throw.
            switch (entity.EntityType)
            {
                case DataModelEntityType.DvHub:
                    VerifyHub(entity);
                    break;
                case DataModelEntityType.DvLink:
                    VerifyLink(entity);
                    break;
                case DataModelEntityType.DvSatellite:
                    VerifySatellite(entity);
                    break;
                default:
                    // Leaves the method with a TransferException rather than a verifier error, so
                    // the caller has to handle it.
                    throw new TransferException(Localizable.Messages.EntityIsNotCompatibleWithDataModels.Text);
            }
        }

        public void VerifyForForwardEngineering(DataModelItemDataEntityTable entity)
        {
            VerifyMultiActiveSatellite(entity);
        }


        /// <summary>
        /// Adds an error unless exactly one field has the given role. The return value is null with
        /// none, and the first match when there are several, so callers still check one field even
        /// after a count error.
        /// </summary>
        private DbLayoutFieldBase VerifySingleField(DataModelItemDataEntityTable entity, ScdFieldType fieldType)
        {
            var fields = entity.DbFields.Where(f => f.ScdFieldType == fieldType).ToList();

            if (fields.Count != 1)
            {
                Verifier.AddError(
                    entity.Name,
                    string.Format(
                        Localizable.Messages.DataVaultEntitiesMustContainExactlyOneP0Field.Text,
                        fieldType.GetDescription()));
            }

            return fields.FirstOrDefault();
        }


        /// <summary>
        /// The checks run in this order. Each adds its own errors and none stops the others, except
        /// that GetItemData can throw from the incoming-relationship check.
        /// </summary>
        private void VerifySatellite(DataModelItemDataEntityTable entity)
        {
            VerifyPrimaryKeys(entity);
            VerifyNoOutgoingRelatioships();
            VerifyExactlyOneIncomingRelationship();
            VerifyHasAtleastOneAttribute();
            VerifyAttributeDataTypes();
            VerifyMultiActiveSatellite(entity);
            VerifyRecordHashField();

            void VerifyExactlyOneIncomingRelationship()
            {
                var incomingRelationships = Relationships.GetAllForChildAction(entity.Name).ToList();
                var incomingRelation = incomingRelationships.FirstOrDefault();
                // Both zero and several incoming relationships fail here. With several, the error
                // is filed under the first relationship's display name instead of the entity name.
                if (incomingRelation == null || incomingRelationships.Count != 1)
                {
                    Verifier.AddError(
                        incomingRelation?.DisplayName ?? entity.Name,
                        Localizable.Messages.SatelliteMustHaveExactlyOneIncomingRelationship.Text);
                    // The return is needed because the checks after it dereference
                    // incomingRelation.
                    return;
                }

                // A non-identifying relationship is reported, but the parent-type check below
                // still runs.
                if (!incomingRelation.IsIdentifying)
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.SatelliteIncomingRelationshipMustBeIdentifying.Text);
                }

                var parentAction = Document.Actions[incomingRelation.ParentActionName];
                // If the parent is not a table, GetItemData records an error and rethrows, which
                // ends the whole Verify call.
                var parentEntity = GetItemData(parentAction.Name);
                if (parentEntity.EntityType != DataModelEntityType.DvHub &&
                    parentEntity.EntityType != DataModelEntityType.DvLink)
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.SatelliteCanOnlyHaveHubsOrLinksAsParents.Text);
                }
            }

            void VerifyNoOutgoingRelatioships()
            {
                if (Relationships.GetAllForParentAction(entity.Name).Any())
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.SatelliteCannotHaveOutgoingRelationships.Text);
                }
            }

            void VerifyRecordHashField()
            {
                // The record hash must appear exactly once. When it is missing there is nothing to
                // check for type or nullability.
                var hashField = VerifySingleField(entity, ScdFieldType.RecordChecksum);
                if (hashField is null)
                {
                    return;
                }

                if (hashField.DataType != DataType.String)
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.SatelliteRecordHashFieldMustBeString.Text);
                }

                if (hashField.AllowsNull)
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.SatelliteRecordHashFieldMustNotAllowNull.Text);
                }
            }

            void VerifyHasAtleastOneAttribute()
            {
                // Fields with the NotUsed role count as descriptive attributes, as opposed to key,
                // hash or load fields.
                var hasAttributes =
                    entity.DbFields.Any(f => f.ScdFieldType == ScdFieldType.NotUsed);
                if (!hasAttributes)
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.SatelliteMustHaveAtleastOneAttribute.Text);
                }
            }

            void VerifyAttributeDataTypes()
            {
                // Only attribute fields are checked here; key and load fields may use types that
                // attributes may not.
                entity.DbFields
                    .Where(f => f.ScdFieldType == ScdFieldType.NotUsed)
                    .ForEach(VerifyAttributeDataType);
            }

            void VerifyAttributeDataType(DbLayoutField field)
            {
                if (field.DataType == DataType.Image)
                {
                    Verifier.AddError(
                        entity.Name,
                        string.Format(
                            Localizable.Messages.ImageDataTypeIsNotSupportedInASatellite.Text,
                            field.Name));
                }
            }
        }

        /// <summary>
        /// Reports one error per multi-active identifier field that is not part of the primary key.
        /// An entity without such fields passes.
        /// </summary>
        private void VerifyMultiActiveSatellite(DataModelItemDataEntityTable entity)
        {
            var multiActive = entity.DbLayout.DbFields.Where(
                f => f.ScdFieldType == ScdFieldType.MultiActiveIdentifier);

            foreach (var field in multiActive)
            {
                if (!field.IsPrimaryKey)
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.MultiActiveIdentifierMustBePrimaryKey.Text);
                }
            }
        }

        private void VerifyPrimaryKeys(DataModelItemDataEntityTable entity)
        {
            // This takes primary keys from the layout's PrimaryKeyFields list, not from the
            // fields' IsPrimaryKey flags that VerifyNoCompositePrimaryKeys uses.
            var primaryKeys = entity.DbLayout.PrimaryKeyFields.ToList();

            switch (entity.EntityType)
            {
                case DataModelEntityType.DvHub:
                case DataModelEntityType.DvLink:
                    if (primaryKeys.Count != 1)
                    {
                        Verifier.AddError(
                            entity.Name,
                            Localizable.Messages.P0MustHaveExactlyOnePrimaryKey.Text,
                            entity.EntityType.GetDescription());

                        return;
                    }

                    break;
                case DataModelEntityType.DvSatellite:
                    // A satellite key must include a load date/time, so several versions of the
                    // same parent key can coexist.
                    var isWithoutLoadDate = primaryKeys.FirstOrDefault(
                                                field => field.ScdFieldType == ScdFieldType.LoadDateTime) == null;
                    if (isWithoutLoadDate)
                    {
                        Verifier.AddError(
                            entity.Name,
                            Localizable.Messages.SatelliteMustHaveLoadDateTime.Text);
                    }

                    // Example: a key of {Checksum, LoadDateTime} passes. Adding a BusinessKey
                    // field to the key triggers the role error below, but not the load date error.
                    var satellitePrimaryKeyRoles =
                        new[]
                        {
                            ScdFieldType.LoadDateTime,
                            ScdFieldType.Checksum,
                            ScdFieldType.MultiActiveIdentifier
                        };
                    var isWithoutCorrectRoles =
                        primaryKeys.Any(field => !satellitePrimaryKeyRoles.Contains(field.ScdFieldType));

                    if (isWithoutCorrectRoles)
                    {
                        Verifier.AddError(
                            entity.Name,
                            Localizable.Messages.SatellitePrimaryKeyMustHaveLoadDateTimeOrHashSurrogateKeyOrMultiActiveIdentifier.Text);
                    }

                    // Satellite foreign keys point at the parent's surrogate hash, so each one
                    // must carry the Checksum role.
                    var foreignKeysWithWrongRole = entity.DbFields.Where(
                        f => f.IsForeignKey && f.ScdFieldType != ScdFieldType.Checksum);

                    if (foreignKeysWithWrongRole.Any())
                    {
                        Verifier.AddError(
                            entity.Name,
                            Localizable.Messages.AllForeignKeysInSatelliteMustBeMarkedAsPrimaryHashKey.Text);
                    }

                    break;
                default:
                    throw new TransferException(Localizable.Messages.EntityIsNotCompatibleWithDataModels.Text);
            }
        }

        private void VerifyLink(DataModelItemDataEntityTable entity)
        {
            // A link must have at most one primary key field. The relationships are read once here
            // and shared by the local checks below.
            VerifyNoCompositePrimaryKeys(entity);

            var incomingRelationships = Relationships.GetAllForChildAction(entity.Name).ToList();

            VerifyRelationships();
            VerifyHubHashKeysAreForeignKeys();
            VerifyTransactionIdField();

            void VerifyTransactionIdField()
            {
                var transactionIdFields =
                    entity.DbFields.Where(f => f.ScdFieldType == ScdFieldType.TransactionId).ToList();

                // More than one transaction id field is reported, but the first one is still
                // checked below.
                if (transactionIdFields.Count > 1)
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.OnlyOneFieldWithTransactionIdRoleIsAllowed.Text);
                }

                var transactionIdField = transactionIdFields.FirstOrDefault();
                if (transactionIdField == null)
                {
                    return;
                }

                if (transactionIdField.AllowsNull)
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.TransactionIdFieldMustNotAllowNull.Text);
                }

                if (transactionIdField.IsSystemGenerated)
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.TransactionIdFieldMustNotBeSystemGenerated.Text);
                }
            }

            void VerifyHubHashKeysAreForeignKeys()
            {
                // The rule applies both ways: every foreign key must be a hub hash key, and every
                // hub hash key must be a foreign key.
                var foreignKeys = entity.DbFields.Where(f => f.IsForeignKey);
                foreach (var keyField in foreignKeys)
                {
                    if (keyField.ScdFieldType != ScdFieldType.HubChecksum)
                    {
                        Verifier.AddError(
                            entity.Name,
                            Localizable.Messages.ForeignKeyP0MustBeMarkedAsHubHashKey.Text, keyField.Name);
                    }
                }

                var hubHashKeys = entity.DbFields.Where(f => f.ScdFieldType == ScdFieldType.HubChecksum);
                foreach (var hubHashKey in hubHashKeys)
                {
                    if (!hubHashKey.IsForeignKey)
                    {
                        Verifier.AddError(
                            entity.Name,
                            Localizable.Messages.HubHashKeyP0MustBeMarkedAsForeignKey.Text, hubHashKey.Name);
                    }
                }
            }

            void VerifyRelationships()
            {
                // A link joins at least two hubs, so fewer than two incoming relationships is an
                // error. Zero relationships also skips the loop below.
                if (incomingRelationships.Count < 2)
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.LinkMustHaveAtleastTwoIncomingRelationships.Text);
                }

                foreach (var relationship in incomingRelationships)
                {
                    // An optional relationship is only a warning and does not block the parent
                    // check.
                    if (!relationship.IsMandatory)
                    {
                        Verifier.AddWarning(
                            entity.Name,
                            Localizable.Messages.LinkCanOnlyHaveMandatoryRelationships.Text);
                    }

                    var parent = Document.Actions[relationship.ParentActionName];
                    // Can throw after recording an error when the parent action is not a table.
                    var parentEntity = GetItemData(parent.Name);

                    if (parentEntity.EntityType != DataModelEntityType.DvHub)
                    {
                        Verifier.AddError(
                            entity.Name,
                            Localizable.Messages.LinkCanOnlyHaveHubsAsParents.Text);
                    }
                }
            }
        }

        private void VerifyHub(DataModelItemDataEntityTable entity)
        {
            var entityName = entity.Name;

            // A hub is a root entity: it takes no incoming relationships and has at most one
            // primary key field.
            VerifyRelationships();
            VerifyNoCompositePrimaryKeys(entity);
            VerifyBusinessKeys();

            void VerifyRelationships()
            {
                var incomingRelationships = Relationships.GetAllForChildAction(entityName);
                if (incomingRelationships.Any())
                {
                    Verifier.AddError(
                        entityName,
                        Localizable.Messages.HubCannotHaveIncomingRelationships.Text);
                }
            }

            void VerifyBusinessKeys()
            {
                // Each failed rule adds one error, no matter how many keys break it. For example,
                // two nullable business keys give a single error.
                var businessKeys = entity.DbFields.Where(f => f.ScdFieldType == ScdFieldType.BusinessKey).ToList();
                if (!businessKeys.Any())
                {
                    Verifier.AddError(
                        entityName,
                        Localizable.Messages.HubMustHaveAtleastOneBusinessKey.Text);
                }

                if (businessKeys.Any(key => key.AllowsNull))
                {
                    Verifier.AddError(
                        entityName,
                        Localizable.Messages.HubBusinessKeysCannotAllowNull.Text);
                }

                if (businessKeys.Any(key => key.IsSystemGenerated))
                {
                    Verifier.AddError(
                        entityName,
                        Localizable.Messages.BusinessKeyMustNotBeSystemGenerated.Text);
                }
            }
        }

        private void VerifyNoCompositePrimaryKeys(DataModelItemDataEntityTable entity)
        {
            var primaryKeys = entity.DbFields.Where(f => f.IsPrimaryKey);

            // Counts fields flagged IsPrimaryKey. Zero passes here, and the single-key rule for
            // satellites is checked elsewhere.
            if (primaryKeys.Count() > 1)
            {
                Verifier.AddError(
                    entity.Name,
                    string.Format(
                        Localizable.Messages.EntityTypeP0CannotHaveCompositePrimaryKeys.Text,
                        entity.EntityType.GetDescription()));
            }
        }

        private void VerifyLoadFieldsCountAndDataTypes(DataModelItemDataEntityTable entity)
        {
            // Every raw vault entity needs exactly one of each load field. Each one is checked for
            // count first, then for type and nullability.
            var loadFieldTypes = new[]
            {
                ScdFieldType.LoadDateTime,
                ScdFieldType.LoadDataSource
            };

            foreach (var scdFieldType in loadFieldTypes)
            {
                if (entity.DbFields.Count(f => f.ScdFieldType == scdFieldType) != 1)
                {
                    Verifier.AddError(
                        entity.Name,
                        string.Format(
                            Localizable.Messages.DataVaultEntitiesMustContainExactlyOneP0Field.Text,
                            scdFieldType.GetDescription()));
                    // Skipping the type checks on a count error lets First below assume that
                    // exactly one field exists.
                    continue;
                }

                var loadField = entity.DbFields.First(f => f.ScdFieldType == scdFieldType);

                switch (scdFieldType)
                {
                    case ScdFieldType.LoadDateTime:
                    {
                        // The load date/time may be a Date or a DateTimeWithOffset; any other type
                        // is an error.
                        if (loadField.DataType is not (DataType.Date or DataType.DateTimeWithOffset))
                        {
                            Verifier.AddError(
                                entity.Name,
                                Localizable.Messages.LoadDateTimeFieldMustBeDateTime.Text);
                        }

                        if (loadField.AllowsNull)
                        {
                            Verifier.AddError(
                                entity.Name,
                                Localizable.Messages.LoadDateTimeFieldMustNotAllowNull.Text);
                        }

                        break;
                    }
                    case ScdFieldType.LoadDataSource:
                    {
                        if (loadField.DataType != DataType.String)
                        {
                            Verifier.AddError(
                                entity.Name,
                                Localizable.Messages.LoadDataSourceFieldMustBeString.Text);
                        }

                        if (loadField.AllowsNull)
                        {
                            Verifier.AddError(
                                entity.Name,
                                Localizable.Messages.LoadDataSourceFieldMustNotAllowNull.Text);
                        }

                        break;
                    }
                }
            }
        }

        private void VerifySurrogateHashKey(DataModelItemDataEntityTable entity)
        {
            // Any InvalidOperationException raised during these checks is turned into the
            // missing-surrogate-hash error instead of leaving Verify.
            try
            {
                var hashKey = VerifySingleField(entity, ScdFieldType.Checksum);

                // A missing or duplicated surrogate hash was already reported by
                // VerifySingleField. A missing one leaves nothing further to check.
                if (hashKey is null)
                {
                    return;
                }

                if (!hashKey.IsPrimaryKey)
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.SurrogateHashFieldMustBePrimaryKey.Text);
                }

                if (hashKey.AllowsNull)
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.SurrogateHashFieldMustNotAllowNull.Text);
                }
            }
            catch (InvalidOperationException)
            {
                Verifier.AddError(
                    entity.Name,
                    Localizable.Messages.EntityMustHaveOneSurrogateHashField.Text);
            }
        }

        private void VerifyHashFieldDataTypes(DataModelItemDataEntityTable entity)
        {
            // All three hash roles must be strings. A field with any of these roles is checked
            // once, whichever role it has.
            var hashFieldsScds = new[]
            {
                ScdFieldType.Checksum,
                ScdFieldType.RecordChecksum,
                ScdFieldType.HubChecksum,
            };

            var hashFields =
                entity.DbFields.Where(f => hashFieldsScds.Contains(f.ScdFieldType));

            foreach (var hashField in hashFields)
            {
                if (hashField.DataType != DataType.String)
                {
                    Verifier.AddError(
                        entity.Name,
                        Localizable.Messages.HashFieldP0MustBeString.Text, hashField.Name);
                }
            }
        }

        private DataModelItemDataEntityTable GetItemData(string name)
        {
            try
            {
                // Assumes every action referenced by a relationship holds table item data.
                return (DataModelItemDataEntityTable)Document.Actions[name].ItemData;
            }
            catch (InvalidCastException)
            {
                Verifier.AddError(name, Localizable.Messages.EntityP0MustBeTable.Text, name);
                // Rethrowing after recording the error stops verification of the current entity,
                // because the caller cannot go on without a table.
                throw;
            }
        }
    }
}
