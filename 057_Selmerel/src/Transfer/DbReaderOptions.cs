/*
 * Holds the settings for reading rows from a database table: the table identity kept in the
 * layout's DatabaseInfo, a where clause, range partitioning and several incremental-read
 * strategies. TableName, TableType, IsHierarchy and every check read the table details through
 * DbInfo, which lives on the Layout cast to DbLayout. Verify runs the base checks first. It then
 * runs the TriggerCDC, audit-field and changes-since-last-read checks, each of which returns at
 * once unless IncrementalReadStrategy matches it, and ends with the partition checks. Problems are
 * added to the VerificationContext rather than thrown. The changes-since-last-read check also
 * fills IncrementalTransferIndexes, so that array has a value only after Verify has run with that
 * strategy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Files;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    [Serializable]
    public class DbReaderOptions : ReaderOptions
    {
        /// <summary>
        /// Localized caption read once per instance and passed as the source label of most
        /// verification messages raised below.
        /// </summary>
        private readonly string STR_ReaderOptions = Strings.ReaderOptions;
        public CdcInfo CdcInfo { get; set; } = new();

        [XmlAttribute]
        public int PartitionCount { get; set; } = 1;

        public List<string> PartitionKeyValues { get; set; } = new();

        /// <summary>
        /// Field names checked against the layout when IncrementalReadStrategy is
        /// ChangesSinceLastRead; the property has no setter, so callers change this list in place
        /// rather than replacing it.
        /// </summary>
        public List<string> IncrementalTransferKeys { get; } = new();
        public FilePath IncrementalTransferFilePath { get; set; } = new();

        [XmlAttribute]
        public bool TrimStrings { get; set; } = true;

        public DbReaderOptions()
        {
        }

        /// <summary>
        /// Base settings are copied for any source, but the table details are copied only when the
        /// source is also a DbReaderOptions.
        /// </summary>
        public DbReaderOptions(ReaderOptions source)
            : base(source)
        {
            if (source is not DbReaderOptions opts)
            {
                return;
            }
            // DbInfo is rebuilt through the DatabaseInfo constructor that takes the source's info;
            // the setter writes into Layout, so the copy is kept only if a Layout is already in
            // place.
            DbInfo = new DatabaseInfo(opts.DbInfo);
            UsingDataSource = opts.UsingDataSource;
        }

        [XmlIgnore]
        public string TableName
        {
            get => DbInfo.TableName;
            set => DbInfo.TableName = value;
        }

        [XmlIgnore]
        public TableObjectTypes TableType
        {
            get => DbInfo.TableInfo.TableType;
            set => DbInfo.TableInfo.TableType = value;
        }

        public string WhereClause { get; set; }
        public bool DoNotAddWhereKeywordToUserWhereClause { get; set; }

        [XmlAttribute]
        public bool PartitionTable { get; set; }

        [XmlAttribute]
        public bool FavorLocalLayout { get; set; }
        public IncrementalReadStrategy IncrementalReadStrategy { get; set; }

        [XmlAttribute]
        public string PartitionKeyField { get; set; }

        [XmlAttribute]
        public bool AllowPartitionFilter { get; set; }
        public string IncrementalTransferFieldName { get; set; }

        [XmlIgnore]
        public int[] IncrementalTransferIndexes { get; private set; }
        public string IncrementalReadSetName { get; set; }
        public bool PerformFullLoad { get; set; }
        public bool DeleteInDestinationIfDeletedFromSource { get; set; }

        [XmlIgnore]
        internal bool DestinationUsesTransaction { get; set; }

        [XmlAttribute]
        public bool ShowCollections { get; set; }

        [XmlIgnore]
        public DatabaseInfo DbInfo
        {
            // Reading casts Layout to DbLayout, so it throws when Layout is null or is another
            // layout type; TableName, TableType, IsHierarchy, Clear and the verification methods
            // all go through this getter.
            get => ((DbLayout)Layout).DbInfo;
            set
            {
                // With no Layout the assigned value is dropped without an error.
                if (Layout != null)
                {
                    ((DbLayout)Layout).DbInfo = value;
                }
            }
        }

        [XmlAttribute]
        internal bool UsingDataSource { get; set; }

        /// <summary>
        /// Computed on each read from the provider that DbInfo resolves; the property has no
        /// setter.
        /// </summary>
        [XmlAttribute]
        public bool IsHierarchy => DbInfo.GetProvider().SupportsHierarchy;

        public override void Clear()
        {
            base.Clear();
            
            // TableName is blanked on the current DbInfo before DbInfo is replaced by an empty
            // DatabaseInfo; both steps go through Layout.
            TableName = string.Empty;
            DbInfo = new DatabaseInfo();
        }

		public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			// Each check adds its findings to the context, and none of them stops the checks that
			// follow it.
			base.Verify(context, contextIndex, contextType);
            VerifyTriggerCDC(context, contextIndex, contextType);
            VerifyIncrementalReadAuditFields(context, contextIndex, contextType);
            VerifyIncrementalReadHash(context, contextIndex, contextType);
            VerifyPartitionInfo(context);
        }

        /// <summary>
        /// isRelationalDatabase picks how PartitionKeyField is found in the layout: by database
        /// column name when true, which is what Verify uses, or by column name otherwise.
        /// </summary>
        public void VerifyPartitionInfo(VerificationContext context, bool isRelationalDatabase = true)
        {
            if (PartitionTable)
            {
                VerifyPartitionCount(context, PartitionCount);

                if (string.IsNullOrWhiteSpace(PartitionKeyField))
                {
                    context.AddMessage(Messages.PartitionKeyFieldIsNotSpecified.Text);
                    return;
                }

                // A missing key field ends the check, because the value checks further down need
                // the field's data type.
                if (isRelationalDatabase
                        ? !Layout.Fields.ContainsInDbColumn(PartitionKeyField)
                        : !Layout.Fields.ContainsInColumn(PartitionKeyField, out _))
                {
                    context.AddMessage(
                        string.Format(Messages.PartitionKeyFieldP0DoesNotExistInTheLayout.Text, PartitionKeyField));
                    return;
                }

                // PartitionCount partitions are divided by PartitionCount - 1 boundary values, so
                // PartitionCount 4 needs exactly 3 key values. A mismatch is reported, but
                // checking goes on.
                if (PartitionKeyValues.Count != (PartitionCount - 1))
                {
                    context.AddMessage(
                        string.Format(Messages.YouMustProvideP0PartitionKeyValues.Text,
                            (PartitionCount - 1)));
                }

                // TriggerCDC is also not None, so with TriggerCDC both this message and the next
                // one are added.
                if (IncrementalReadStrategy == IncrementalReadStrategy.TriggerCDC)
                {
                    context.AddMessage(Messages.CdcCannotBeCombinedWithPartitioning.Text);
                }

                if (IncrementalReadStrategy != IncrementalReadStrategy.None)
                {
                    context.AddMessage(Messages.IncrementalReadCannotBeCombinedWithPartitioning.Text);
                }

                // The lookup is repeated to get the field itself; it already succeeded above, so
                // field is set.
                BaseField field;
                if (isRelationalDatabase)
                {
                    Layout.Fields.ContainsInDbColumn(PartitionKeyField, out field);
                }
                else
                {
                    Layout.Fields.ContainsInColumn(PartitionKeyField, out field);
                }

                var keyValues = new List<object>();

                foreach (var value in PartitionKeyValues)
                {
                    // The first value that is blank or that ValueConverter rejects for the field's
                    // data type is reported, and the check stops there.
                    if (string.IsNullOrWhiteSpace(value) || !ValueConverter.IsValueValidForType(value, field.FieldDataType))
                    {
                        context.AddMessage(
                            string.Format(Messages.PartitionKeyValueP0IsNotValidForFieldDataTypeP1.Text,
                                value,
                                field.DataType));
                        return;
                    }

                    var convertedValue = ValueConverter.ConvertIncomingData(value, field.FieldDataType);

                    if (keyValues.Count > 0)
                    {
                        // Each converted value must be strictly greater than the one before it.
                        // With an integer key, 10, 20, 30 passes, while 10, 10, 30 or 20, 10 stops
                        // at the second value. The converted value is cast to IComparable, so the
                        // field type must convert to a comparable value.
                        if (((IComparable)convertedValue).CompareTo(keyValues.Last()) <= 0)
                        {
                            context.AddMessage(
                                string.Format(Messages.PartitionKeyValuesMustBeInAscendingOrder.Text));
                            return;
                        }
                    }

                    keyValues.Add(convertedValue);
                }
            }
        }

        /// <summary>
        /// Checks that at least one key is given and that each key exists. It records the layout
        /// positions of the keys that do exist, then checks the incremental file location.
        /// </summary>
        private void VerifyIncrementalReadHash(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (IncrementalReadStrategy != IncrementalReadStrategy.ChangesSinceLastRead)
            {
                return;
            }

            if (IncrementalTransferKeys.Count == 0)
            {
                context.Errors.Add(
                    new VerificationMessage(
                        Messages.AtLeastOneKeyFieldMustBeSelectedForIncrementalReadOptions.Text,
                        STR_ReaderOptions,
                        contextIndex,
                        contextType));
                return;
            }

            var indices = new List<int>();

            foreach (var key in IncrementalTransferKeys)
            {
                VerifyIncrementalTransferKeyField(context, contextIndex, contextType, key);

                // A key that is not in the layout gives -1 and is left out, so the array can be
                // shorter than the key list: keys A, X, C, with X missing and A, C at positions 0
                // and 2, give [0, 2].
                var index = Layout.Fields.IndexOf(key);
                if (index >= 0)
                {
                    indices.Add(index);
                }
            }

            // This is the only assignment of IncrementalTransferIndexes, so the array stays null
            // until Verify runs with ChangesSinceLastRead and at least one key.
            IncrementalTransferIndexes = indices.ToArray();

            VerifyIncrementalFilePath(context, contextIndex, contextType);
        }

        private void VerifyTriggerCDC(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            var provider = DbInfo.GetProvider();
            // SAP HANA providers skip all three CDC checks.
            if (IncrementalReadStrategy != IncrementalReadStrategy.TriggerCDC || provider.ProviderType == DataProviderType.SapHana)
            {
                return;
            }

            // IsCdcEnabledOnTable returns false for providers without database CDC support, so
            // those providers get the not-enabled error here.
            if (!IsCdcEnabledOnTable(provider))
            {
                context.Errors.Add(
                    new VerificationMessage(
                        string.Format(Messages.CDCIsNotEnabledOnTheTable.Text, DbInfo.TableInfo.FullName),
                        STR_ReaderOptions,
                        contextIndex,
                        contextType));
            }

            else if (!CdcTableEntryExist(provider))
            {
				// The table entry is looked up only once CDC is known to be enabled on the table.
				context.Errors.Add(
					new VerificationMessage(
						string.Format(Messages.CDCCannotFindEntry.Text, DbInfo.TableInfo.FullName),
						STR_ReaderOptions,
						contextIndex,
						contextType));
			}

            // The in-progress check runs whatever the two checks above found.
            if (IsCdcTableAlreadyInProgress(provider))
            {
                context.Errors.Add(
                    new VerificationMessage(
                        Messages.CDCTableIsAlreadyInProgress.Text,
                        STR_ReaderOptions,
                        contextIndex,
                        contextType));
            }
        }

        /// <summary>
        /// Each CDC helper builds its own CDC provider for the current table and DbInfo, and
        /// returns false without asking it when the provider lacks database CDC support.
        /// </summary>
        private bool CdcTableEntryExist(IDbProvider provider)
        {
            if (!provider.SupportsDatabaseCdc)
            {
                return false;
            }

            var cdcProvider = provider.CreateCdcProvider(new CdcProviderOptions
            {
                Table = DbInfo.TableInfo,
                DbInfo = DbInfo
            });

            return cdcProvider.CdcTableEntryExist();
        }

        private bool IsCdcTableAlreadyInProgress(IDbProvider provider)
        {
            if (!provider.SupportsDatabaseCdc)
            {
                return false;
            }

            var cdcProvider = provider.CreateCdcProvider(new CdcProviderOptions
            {
                Table = DbInfo.TableInfo,
                DbInfo = DbInfo
            });

            return cdcProvider.IsTableAlreadyRunning();
        }

        public bool IsCdcEnabledOnTable(IDbProvider provider)
        {
            // This public method also returns false when the strategy is not TriggerCDC, without
            // running any query.
            if (!provider.SupportsDatabaseCdc || IncrementalReadStrategy != IncrementalReadStrategy.TriggerCDC)
            {
                return false;
            }

            var cdcProvider = provider.CreateCdcProvider(new CdcProviderOptions
            {
                Table = DbInfo.TableInfo,
                DbInfo = DbInfo
            });

            var query = cdcProvider.GenerateTableCdcStatusQuery();

            // The status query is passed through DbInfo.GenerateSql and run as a scalar;
            // Convert.ToBoolean maps a result of 1 to true, and 0 or a null reference to false.
            var result = provider.ExecuteScalar(DbInfo.GenerateSql(query), DbInfo);

            return Convert.ToBoolean(result);
        }

        private void VerifyIncrementalTransferKeyField(VerificationContext context, int contextIndex,
            object contextType, string key)
        {
            // Adds one error for each key missing from the layout; the caller goes on with the
            // remaining keys.
            if (!Layout.Fields.Contains(key))
            {
                context.Errors.Add(
                    new VerificationMessage(
                        string.Format(Messages.IncrementalReadKeyFieldP0DoesNotExistInTheLayout.Text, key),
                        STR_ReaderOptions,
                        contextIndex,
                        contextType));
            }
        }

        /// <summary>
        /// A missing audit field name is reported, but the file path is still checked; a field that
        /// is not in the layout, or that has an unsupported data type, ends the method.
        /// </summary>
        private void VerifyIncrementalReadAuditFields(VerificationContext context, int contextIndex = -1,
            object contextType = null)
        {
            if (IncrementalReadStrategy != IncrementalReadStrategy.AuditFields)
            {
                return;
            }

            if (string.IsNullOrEmpty(IncrementalTransferFieldName))
            {
                context.Errors.Add(new VerificationMessage(Messages.MissingAuditFieldName.Text));
            }
            else
            {
                if (!Layout.Fields.Contains(IncrementalTransferFieldName))
                {
                    context.Errors.Add(
                        new VerificationMessage(
                            string.Format(Messages.IncrementalAuditField0FieldDoestNotExistInLayout.Text, IncrementalTransferFieldName),
                            STR_ReaderOptions,
                            contextIndex,
                            contextType));
                    return;
                }

                // The column must be Integer, Date or DateTimeWithOffset; any other data type is
                // reported.
                var column = (IColumn)Layout.Fields[IncrementalTransferFieldName, true];
                if (column.DataType != DataType.Integer && 
                    column.DataType != DataType.Integer && 
                    column.DataType != DataType.Date &&
                    column.DataType != DataType.DateTimeWithOffset && 
                    column.DataType != DataType.Integer)
                {
                    context.Errors.Add(
                        new VerificationMessage(
                            string.Format(Messages.AuditFieldP0MustBeEitherAnIntegerDateTimeTimestampOrRowversion.Text,
                                column.Name),
                            STR_ReaderOptions,
                            contextIndex,
                            contextType));
                    return;
                }
            }

            // The path must be non-empty and must pass Common.IsFilePathValid before the shared
            // directory check runs.
            if (string.IsNullOrEmpty(IncrementalTransferFilePath.Path))
            {
                context.Errors.Add(
                    new VerificationMessage(
                        Messages.IncrementalTransferFilePathIsNotProvided.Text,
                        STR_ReaderOptions,
                        contextIndex,
                        contextType));
                return;
            }

            if (!Selmerel.Core.Common.IsFilePathValid(IncrementalTransferFilePath.Path))
            {
                context.Errors.Add(
                    new VerificationMessage(
                        Messages.InvalidIncrementalTransferFilePath.Text,
                        STR_ReaderOptions,
                        contextIndex,
                        contextType));
                return;
            }

            VerifyIncrementalFilePath(context, contextIndex, contextType);
        }

        /// <summary>
        /// Shared by the audit-field and changes-since-last-read checks. The path must be non-empty
        /// and the directory taken from its UNC form must exist; the file itself does not need to
        /// exist.
        /// </summary>
        private void VerifyIncrementalFilePath(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (string.IsNullOrEmpty(IncrementalTransferFilePath?.Path))
            {
                context.Errors.Add(
                    new VerificationMessage(
                        Messages.IncrementalFilePathMustBeProvided.Text,
                        STR_ReaderOptions,
                        contextIndex,
                        contextType));
                return;
            }

            var dir = FilePath.GetDirectoryName(IncrementalTransferFilePath.UncPath, true);
            if (!FilePath.DirectoryExists(dir))
            {
                context.Errors.Add(
                    new VerificationMessage(
                        string.Format(Messages.IncrementalFileDirectoryP0DoesNotExist.Text, dir),
                        STR_ReaderOptions,
                        contextIndex,
                        contextType));
            }
        }

        public object LastIncrementalReadFieldValue { get; set; }
    }
}
