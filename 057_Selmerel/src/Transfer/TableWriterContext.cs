using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;


namespace Selmerel.Transfer
{
    /// <summary>
    /// Holds the destination, layout and options used by table writers
    /// </summary>
    internal class TableWriterContext
    {
        /// <summary>
        /// Cached result of WriteableFieldIndexes, built on first read and never cleared, so
        /// changes to the action, filter, writer or key settings made after that read are not
        /// picked up.
        /// </summary>
        private SortedDictionary<int, int> _WriteableFieldIndexes;

        /// <summary>
        /// Number of records to be inserted in each batch
        /// </summary>
        public int BatchSize = 100000;

        /// <summary>
        /// Provides connection and transaction to the database
        /// </summary>
        public IConnectionProvider ConnectionProvider;

        /// <summary>
        /// True if we need to create a table with a unique name
        /// </summary>
        public bool CreateUniqueName;

        /// <summary>
        /// Describes the destination database and supplies its provider
        /// </summary>
        public DatabaseInfo DbInfo;

        /// <summary>
        /// Describes the layout of the provider-specific database entity, used for all table writing operations
        /// </summary>
        public DbLayout DbLayout;

        /// <summary>
        /// Performs provider-specific database operations on behalf of the generic TableWriter
        /// </summary>
        internal DbWriterBase DbWriter;

        public bool DirectLoad;

        /// <summary>
        /// Can be null. Decides whether a field is included in write operations.
        /// </summary>
        public Func<BaseField, bool> FieldFilter;

        public IFlowRuntimeContext FlowContext;

        /// <summary>
        /// Names of the fields to serve as the primary key when updating records
        /// </summary>
        public string[] KeyFieldNames;

        public string LogFilePath;

        /// <summary>
        /// The table used to insert, update or delete data
        /// </summary>
        public string TableName;

        /// <summary>
        /// Prefix used to identify temporary tables
        /// </summary>
        public string TableNamePrefix;

        /// <summary>
        /// Which actions will be performed on the destination table: Insert, Update, Delete, or Insert/Update (Upsert)
        /// </summary>
        public TableWriteType WriteType;

        /// <summary>
        /// This parameter allows the table writer to generate specific SQL queries based on the operation (action) being performed
        /// </summary>
        public DatabaseAction DbAction = DatabaseAction.Inserted;

        public TableWriterContext()
        {
        }

        public TableWriterContext(DbLayout layout, DatabaseInfo dbInfo, DatabaseAction dbAction, string[] keyFieldNames)
        {
            DbLayout = layout;
            DbInfo = dbInfo;
            DbAction = dbAction;
            KeyFieldNames = keyFieldNames;
        }

        /// <summary>
        /// Copy constructor for use when creating a new instance for the same destination.
        /// </summary>
        /// <param name="source">The source context to use as the base for the new context.</param>
        public TableWriterContext(TableWriterContext source)
        {
            // Shares the layout, provider, key array and filter by reference, but does not copy
            // KeysOnly, ActionName or DbWriter, and the new context builds its own writeable field
            // cache.
            ConnectionProvider = source.ConnectionProvider;
            FlowContext = source.FlowContext;
            DbLayout = source.DbLayout;
            DbInfo = source.DbInfo;
            TableName = source.TableName;
            BatchSize = source.BatchSize;
            CreateUniqueName = source.CreateUniqueName;
            KeyFieldNames = source.KeyFieldNames;
            TableNamePrefix = source.TableNamePrefix;
            FieldFilter = source.FieldFilter;
            DbAction = source.DbAction;
            WriteType = source.WriteType;
            DbAction = source.DbAction;
            WriteKeysForUpdate = source.WriteKeysForUpdate;
            LogFilePath = source.LogFilePath;
            DirectLoad = source.DirectLoad;
        }

        /// <summary>
        /// When true, only the key fields are written.
        /// </summary>
        public bool KeysOnly { get; set; }

        /// <summary>
        /// When true, the key fields are also written when updating records.
        /// </summary>
        public bool WriteKeysForUpdate { get; set; }

        /// <summary>
        /// Gets the fields that may be written.
        /// </summary>
        public IEnumerable<DbLayoutField> WriteableFields => DbLayout.DbFields.Where(item => WriteableFieldIndexes.ContainsKey(item.Index));


        /// <summary>
        /// Gets all the writeable fields and keyfields which could be used in conditional updates.
        /// </summary>
        public IEnumerable<DbLayoutField> WriteableAndKeyFields => DbLayout.DbFields.Where(item => WriteableFieldIndexes.ContainsKey(item.Index) || KeyFieldIndexes.Contains(item.Index));

        /// <summary>
        /// This parameter is only for exception handling/logging purpose.
        /// This defines the action that the table writer is performing as prefix to the error message.
        /// </summary>
        public string ActionName { get; set; }

        /// <summary>
        /// Return the key indexes from the keynames
        /// </summary>
        public int[] KeyFieldIndexes => KeyFieldNames.Select(name => DbLayout.Fields[name, true].Index).ToArray();

        /// <summary>
        /// Maps each writeable field index to itself, sorted ascending. A field is kept only if it
        /// is not an update key being skipped, not a skipped system-generated field, passes
        /// FieldFilter and is writeable for the current action.
        /// </summary>
        public SortedDictionary<int, int> WriteableFieldIndexes
        {
            get
            {
                if (_WriteableFieldIndexes != null)
                {
                    return _WriteableFieldIndexes;
                }

                var writableFields = new List<int>();
                var provider = DbInfo.GetProvider();
                foreach (DbLayoutField dbLayoutField in DbLayout.Fields)
                {
                    // Key fields are skipped on update unless the user wants to write them
                    if (!WriteKeysForUpdate && IsUpdateKeyField(dbLayoutField))
                    {
                        // Skip
                        continue;
                    }

                    // IsWriteable is called with checkKeysOnUpsert false, so on upsert the key
                    // fields are not rejected by the updateable check.
                    if (IsSkippedSystemGeneratedField(dbLayoutField)
                        || !PassesFieldFilter(dbLayoutField)
                        || !IsWriteable(dbLayoutField, false))
                    {
                        continue;
                    }

                    // If we only want keys, only write the keys, otherwise write everything
                    if (!KeysOnly || KeyFieldIndexes.Contains(dbLayoutField.Index))
                    {
                        // Re-evaluated for every field because it filters the growing list, so
                        // building the set is quadratic in the number of fields.
                        var existingWriteableFields = DbLayout.DbFields.Where(item => writableFields.Contains(item.Index));
                        // Find any existing field with the same name as the field we want to add with a 
                        // different case. This must be done since some providers are case sensitive 
                        // e.g - PgSQL
                        var isCaseSensitiveProvider = !provider.AllowsCaseSensitiveFieldNames && provider.UseUpperCaseFieldNames;
                        // When the provider folds names to upper case, two fields differing only
                        // in case would map to one column. The first one added wins and later ones
                        // are dropped.
                        if (isCaseSensitiveProvider)
                        {
                            var invalidFields = existingWriteableFields.Select(item => item.Name.ToUpper());
                            if (invalidFields.Contains(dbLayoutField.Name.ToUpper()))
                            {
                                continue;
                            }
                        }

                        writableFields.Add(dbLayoutField.Index);
                    }
                }

                // Keys and values are both the field index, so the dictionary serves as a sorted
                // set for ContainsKey lookups.
                var writableFieldIndexes = writableFields.ToDictionary((key) => key, (val) => val).ToSortedDictionary();
                return _WriteableFieldIndexes = writableFieldIndexes;
            }
        }

        private bool IsUpdateKeyField(DbLayoutField dbLayoutField)
        {
            // Throws if KeyFieldNames is null and the action is Updated. The name comparison is
            // case sensitive.
            return DbAction == DatabaseAction.Updated && KeyFieldNames.Contains(dbLayoutField.Name);
        }

        private bool IsSkippedSystemGeneratedField(DbLayoutField dbLayoutField)
        {
            // Skip the field, if:
            // a)System-generated ids are not preserved, database action is Inserted and field is a system-generated id
            // or
            // b)System-generated ids are not preserved, database action is Inserted and field is a sequence 
            // and write type is not Insert 
            // or
            // c)Database action is not Inserted and field is marked as system-generated id
            if (!DbLayout.WriterOptions.PreserveSystemGeneratedIds)
            {
                // The && binds tighter than ||, so a system-generated field is always skipped on
                // insert, while a sequence field is skipped only when the write type is not plain
                // Single insert.
                if (DbAction == DatabaseAction.Inserted
                    && (dbLayoutField.IsSystemGenerated
                        || !string.IsNullOrWhiteSpace(dbLayoutField.SequenceObjectName)
                        && WriteType != TableWriteType.Single))
                {
                    return true;
                }
            }
            else
            {
                // When ids are preserved, this clears the sequence name on the shared layout field
                // itself, which affects every context using the same layout.
                dbLayoutField.SequenceObjectName = null;
            }

            // Outside inserts a system-generated field is skipped whether or not ids are
            // preserved.
            return dbLayoutField.IsSystemGenerated && DbAction != DatabaseAction.Inserted;
        }

        private bool PassesFieldFilter(DbLayoutField dbLayoutField)
        {
            return FieldFilter == null || FieldFilter(dbLayoutField);
        }

        private bool IsWriteable(DbLayoutField dbLayoutField, bool checkKeysOnUpsert = true)
        {
            // If we don't have a db writer, then we assume, we will be able to write everything. Otherwise, we will let the db writer tell us which ones we can write.
            if (DbWriter == null)
            {
                // Without a DbWriter every field that reached this check counts as writeable.
                return true;
            }

            if (DbAction == DatabaseAction.Updated
                && WriteKeysForUpdate
                && KeyFieldNames.Contains(dbLayoutField.Name))
            {
                return true;
            }

            if (DbAction == DatabaseAction.Inserted && DbWriter.IsCreatable(dbLayoutField.Index))
            {
                return true;
            }

            if (DbAction == DatabaseAction.Updated && DbWriter.IsUpdateable(dbLayoutField.Index))
            {
                return true;
            }

            // An upsert field must be both updateable and creatable, since the same column may end
            // up in either statement.
            if (DbAction == DatabaseAction.Upsert && DbWriter.IsUpdateable(dbLayoutField.Index, checkKeysOnUpsert) && DbWriter.IsCreatable(dbLayoutField.Index))
            {
                return true;
            }

            if (DbAction == DatabaseAction.Deleted && DbWriter.IsDeleteKey(dbLayoutField.Index))
            {
                return true;
            }

            // Any other action, or a field the writer rejects, is not written.
            return false;
        }
    }
}
