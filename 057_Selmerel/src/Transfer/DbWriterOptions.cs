/*
 * Holds the settings that control how records are written into a database table: the insert mode,
 * what happens when a target row exists or is missing, update condition rules, batch sizes and the
 * write strategy. Both copy constructors let the base take what it can from any WriterOptions,
 * then copy the database-specific settings through Init only when the source is itself a
 * DbWriterOptions. Clear resets these settings to defaults. Verify adds errors and warnings to a
 * VerificationContext: base checks, condition rule checks, synchronize key checks, then three
 * private option checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [Serializable]
    public class DbWriterOptions : DbWriterOptionsWithTable
    {
        private bool _CheckRecordExists;
        private bool _UsingDataSource = false;

        public DbWriterOptions()
        {
            TableInfo = new TableInfo();
        }

        /// <summary>
        /// When the source is not a DbWriterOptions, only what the base constructor copied is kept
        /// and every field here keeps its declared default; otherwise the source's layout is reused
        /// and Init copies the rest.
        /// </summary>
        public DbWriterOptions(WriterOptions source)
            : base(source)
        {
            if (source is not DbWriterOptions db)
            {
                return;
            }

            Layout = db.Layout;
            Init(db);
        }

        /// <summary>
        /// Works like the single-argument constructor except that the caller's layout replaces the
        /// source's. The layout is applied only when the source is a DbWriterOptions, so for any
        /// other source the argument is ignored.
        /// </summary>
        public DbWriterOptions(WriterOptions source, BaseLayout layout)
            : base(source)
        {
            if (source is not DbWriterOptions db)
            {
                return;
            }

            Layout = layout;
            Init(db);
        }

        [XmlAttribute]
        public bool UseBulkInsert
        {
            // True only for BulkInsert. Assigning false always yields SingleInsert, so an
            // ArrayInsert or SQLLoader value reads as false and is overwritten if false is
            // assigned.
            get => InsertOptions == InsertOptions.BulkInsert;
            set => InsertOptions = value ? InsertOptions.BulkInsert : InsertOptions.SingleInsert;
        }

        [XmlIgnore]
        public TableObjectTypes TableType
        {
            // Stored in the layout's DbInfo rather than here. With no layout DbInfo is null, so
            // reading or writing this throws NullReferenceException.
            get => DbInfo.TableInfo.TableType;
            set => DbInfo.TableInfo.TableType = value;
        }

        [XmlAttribute]
        public RecordDoesNotExistAction RecordDoesNotExistAction;

        [XmlAttribute]
        public RecordExistsAction RecordExistsAction;
        [XmlAttribute]
        internal bool UsingDataSource
        {
            get { return _UsingDataSource; }
            set { _UsingDataSource = value; }
        }

        public bool TruncateToFit;

        [XmlAttribute]
        public bool CheckRecordExists
        {
            get => _CheckRecordExists;
            set => _CheckRecordExists = value;
        }

        /// <summary>
        /// Verified with ContextType.WriteCondition and emptied by Clear.
        /// </summary>
        public WriteConditionRuleList UpdateConditionRules = new WriteConditionRuleList();

        [XmlAttribute]
        public RecordNotInSourceAction RecordNotInSourceAction;

        [XmlAttribute]
        public FieldsWithNoMappingAction FieldsWithNoMappingAction = FieldsWithNoMappingAction.DoNotModify;

        /// <summary>
        /// Rows per batched update; Verify reports an error for 0 or below, but only while
        /// UseBatchedUpdate is true.
        /// </summary>
        [XmlAttribute]
        public int UpdateBatchSize = 100;

        [XmlAttribute]
        public bool UseBatchedUpdate = true;

        [XmlAttribute]
        internal DynamicUpdateStatementUsage DynamicUpdateStatementUsage;

        /// <summary>
        /// Must be positive when DynamicUpdateStatementUsage is Always or
        /// OnlyWhenModifiedColumnsAboveThreshold; otherwise it is not checked.
        /// </summary>
        [XmlAttribute]
        internal int DynamicUpdateStatementCacheSize = 10;

        /// <summary>
        /// Checked to be positive only when WriteStrategy is Synchronize.
        /// </summary>
        [XmlAttribute]
        public int SmartSyncBatchSize = 1000;

        /// <summary>
        /// A percentage that Verify requires to be positive only in
        /// OnlyWhenModifiedColumnsAboveThreshold mode.
        /// </summary>
        [XmlAttribute]
        internal int UseDynamicUpdateIfFieldsUpdatedExceedsPercent = 30;

        public DbWriteStrategyType WriteStrategy { get; set; }

        /// <summary>
        /// Copies the database-specific settings from another instance. Fields it does not list,
        /// such as UseBatchedUpdate, SmartSyncBatchSize, TruncateToFit and the dynamic update
        /// settings, keep the values this object already has.
        /// </summary>
        private void Init(DbWriterOptions sourceDb)
        {
            CheckRecordExists = sourceDb.CheckRecordExists;
            RecordExistsAction = sourceDb.RecordExistsAction;
            // Each options instance keeps its own copy of the rule list.
            UpdateConditionRules = new WriteConditionRuleList(sourceDb.UpdateConditionRules);
            RecordDoesNotExistAction = sourceDb.RecordDoesNotExistAction;
            TransactionCommitAction = sourceDb.TransactionCommitAction;
            FieldsWithNoMappingAction = sourceDb.FieldsWithNoMappingAction;
            UsingDataSource = sourceDb.UsingDataSource;
            WriteStrategy = sourceDb.WriteStrategy;
            UpdateBatchSize = sourceDb.UpdateBatchSize;
        }

        /// <summary>
        /// After the base reset, this method turns off table creation and the existence check, and
        /// sets existing rows to be updated and missing rows to be created. It also empties the
        /// keys and condition rules and leaves fields with no mapping unmodified.
        /// </summary>
        internal override void Clear()
        {
            base.Clear();
            // Goes through the DbInfo setter, which stores it only when a layout is present.
            DbInfo = new DatabaseInfo();
            CreateNewTable = false;
            CheckRecordExists = false;
            RecordExistsAction = RecordExistsAction.Update;
            UpdateConditionRules.Clear();
            RecordDoesNotExistAction = RecordDoesNotExistAction.Create;
            KeyFields.Clear();
            FieldsWithNoMappingAction = FieldsWithNoMappingAction.DoNotModify;
        }

        /// <summary>
        /// The checks in this method report through the context instead of throwing, so callers
        /// must inspect context.Errors and context.Warnings afterwards.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            UpdateConditionRules.Verify(context, contextIndex, ContextType.WriteCondition);

            // Synchronize needs at least one matching key, and every key is checked for absence
            // from the destination layout and for repeats.
            if (WriteStrategy is DbWriteStrategyType.Synchronize)
            {
                if (KeyFields.Count == 0)
                {
                    var message = Localization.Localizable.Messages.MatchingKeyFieldsMustBeSpecifiedForTheSelectedDatabaseWriteStrategy.Text;
                    context.Errors.Add(new VerificationMessage(message, "", contextIndex, contextType));
                }
                else
                {
                    List<string> uniqueKeys = new List<string>();
                    // Blank or whitespace names are skipped. Example: KeyFields of Id, Id and an
                    // empty string gives one duplicate error, for the second Id, and none for the
                    // blank entry.
                    foreach (var keyField in KeyFields.Where(key => !string.IsNullOrWhiteSpace(key)))
                    {
                        if (!Layout.Fields.Contains(keyField))
                        {
                            var message = string.Format(Localization.Localizable.Messages.KeyValueP0DoesNotExistInTheDestination.Text, keyField);
                            context.Errors.Add(new VerificationMessage(message, "", contextIndex, contextType));
                        }
                        else if (uniqueKeys.Contains(keyField))
                        {
                            var message = string.Format(Localization.Localizable.Messages.KeyFieldP0SpecifiedMoreThanOnce.Text, keyField);
                            context.Errors.Add(new VerificationMessage(message, "", contextIndex, contextType));
                        }

                        // Added even when the key is missing from the layout, so a missing key
                        // that repeats is reported as missing each time and never as a duplicate.
                        uniqueKeys.Add(keyField);
                    }
                }
            }

            // Duplicate detection needs primary key values, so the destination layout must have at
            // least one key field index whatever the write strategy.
            if (CheckDuplicateKeyValues && Layout.KeyFieldIndexes.Count == 0)
            {
                var message = Localization.Localizable.Messages.WhenDoNotProcessSourceRecordsWithDuplicatePriamaryKeyValuesOptionIsSelectedDestinationLayoutMustContainAtLeastOnePrimaryKeyField.Text;
                context.Errors.Add(new VerificationMessage(message, "", contextIndex, contextType));
            }

            // These run even when earlier checks have already found errors, so one call collects
            // every message.
            VerifySyncOptions(context, contextIndex, contextType);
            VerifyDynamicUpdateStatementOptions(context, contextIndex, contextType);
            VerifyBatchUpdateOptions(context, contextIndex, contextType);
        }

        private void VerifyBatchUpdateOptions(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (UseBatchedUpdate && UpdateBatchSize <= 0)
            {
                var message = Localization.Localizable.Messages.ForBatchedUpdateBatchSizeMustBeGreaterThanZero.Text;
                context.Errors.Add(new VerificationMessage(message, string.Empty, contextIndex, contextType));
            }
        }

        private void VerifyDynamicUpdateStatementOptions(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (DynamicUpdateStatementUsage is DynamicUpdateStatementUsage.Always or DynamicUpdateStatementUsage.OnlyWhenModifiedColumnsAboveThreshold)
            {
                if (DynamicUpdateStatementCacheSize <= 0)
                {
                    var message = Localization.Localizable.Messages.WhenCachedUpdateStatementOptionIsSelectedStatementCacheSizeMustBeSpecified.Text;
                    context.Errors.Add(new VerificationMessage(message, string.Empty, contextIndex, contextType));
                }
            }

            // A threshold of 0 or below is rejected only in threshold mode; Always mode does not
            // check it.
            if (DynamicUpdateStatementUsage == DynamicUpdateStatementUsage.OnlyWhenModifiedColumnsAboveThreshold)
            {
                if (UseDynamicUpdateIfFieldsUpdatedExceedsPercent <= 0)
                {
                    var message = Localization.Localizable.Messages.WhenUseDynamicStatementIfFieldsExceedSpecifiedThreasholdOptionIsSelectedYouMustSpecifyTheThresholdPercentage.Text;
                    context.Errors.Add(new VerificationMessage(message, string.Empty, contextIndex, contextType));
                }
            }
        }

        /// <summary>
        /// Every check here applies only to the Synchronize strategy.
        /// </summary>
        private void VerifySyncOptions(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (WriteStrategy == DbWriteStrategyType.Synchronize)
            {
                // A provider without synchronization support produces a warning, not an error.
                if (!DbInfo.GetProvider().SupportsSynchronization)
                {
                    var message = Localization.Localizable.Messages.SynchronizationIsNotSupportedForThisDataProvider_RegularUpdatesWillBeUsed.Text;
                    context.Warnings.Add(new VerificationMessage(message, string.Empty, contextIndex, contextType));
                }

                if (SmartSyncBatchSize <= 0)
                {
                    var message = Localization.Localizable.Messages.SynchronizationBatchSizeMustBeGreaterThanZero.Text;
                    context.Errors.Add(new VerificationMessage(message, string.Empty, contextIndex, contextType));
                }

                // Synchronize is rejected when the table is also to be created or truncated.
                if (CreateNewTable || TruncateTable)
                {
                    var message = Localization.Localizable.Messages.SynchronizationCannotBeSelectedWhenCreatereplaceOrTruncateTableIsSelected.Text;
                    context.Errors.Add(new VerificationMessage(message, string.Empty, contextIndex, contextType));
                }
            }
        }
    }
}
