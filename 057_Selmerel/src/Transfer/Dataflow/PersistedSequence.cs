/*
 * Represents one named counter row in the LorlaviaSequence table and reserves blocks of numbers
 * from it. RetrieveNextBatch advances the stored CurrentValue by BatchSize times Step and reads
 * back the new value inside one transaction. DatabaseSequenceGenerator then counts up to that
 * value in memory. BatchSize and Step are marked XmlIgnore, so the caller sets them, along with
 * DbInfo, before the first batch.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.Transfer.Dataflow
{
    public class PersistedSequence: PersistableBase
    {
        internal const string _CurrentValueColumnName = "CurrentValue";
        internal const string TableName = "LorlaviaSequence";
        private string SelectStatement;
        private string UpdateStatement;
        private long _CurrentValue = 1;
        internal const string ParameterizedUpdateSql = "UPDATE LorlaviaSequence SET CurrentValue = {0} WHERE Name = \'{1}\'";
        
        public DatabaseInfo DbInfo = new DatabaseInfo();

        [XmlIgnore]
        public int BatchSize { get; set; } = 100;

        [XmlIgnore]
        public int Step { get; set; } = 1;

        public PersistedSequence()
        {
        }
        
        
        public  PersistedSequence(PersistableBase basePersitable)
        {
            Id = basePersitable.Id;
            Name = basePersitable.Name;
            Description = basePersitable.Description;
            CreateDtTm = basePersitable.CreateDtTm;
            UpdateDtTm = basePersitable.UpdateDtTm;
            CreatedBy = basePersitable.CreatedBy;
            UpdatedBy = basePersitable.UpdatedBy;
            // Convert.ToInt64 accepts whatever numeric type the column value arrives as. Because
            // the field starts at 1, assigning any other value here marks the object dirty.
            CurrentValue = Convert.ToInt64(basePersitable.AdditionalElements[_CurrentValueColumnName]);
        }

        public long CurrentValue
        {
            get { return _CurrentValue; }
            set
            {
                // IsDirty is only ever raised here, never cleared, and only when the value
                // actually changes.
                if (value != _CurrentValue)
                {
                    IsDirty = true;
                }
                _CurrentValue = value;
            }
        }

        public long RetrieveNextBatch()
        {
            IDbProvider provider = DbInfo.GetProvider();
            TableInfo tableInfo = new TableInfo(TableName, DbInfo.Schema);
            // The NOLOCK hint is added only for SQL Server.
            string nolock = DbInfo.DataProvider == DataProviderType.SqlServer ? "WITH (NOLOCK) " : "";

            // Both statements are built once and cached, so changes to Name, BatchSize or Step
            // after the first call do not reach the SQL.
            if (SelectStatement == null || UpdateStatement == null)
            {
                string columnName = provider.BuildColumnName(_CurrentValueColumnName);
                string nameMatchName = provider.BuildColumnName("Name");
                // Single quotes in the name are doubled so the name can sit inside a SQL string
                // literal.
                string escapedName = Name?.Replace("\'", "\'\'");
                // For example, CurrentValue 500 with BatchSize 100 and Step 2 adds 200, leaving
                // 700 as the end of the reserved block.
                UpdateStatement = $"UPDATE {provider.BuildTableName(tableInfo)} SET {columnName} = {columnName} + {BatchSize * Step} WHERE {nameMatchName}  = \'{escapedName}\'";
                SelectStatement = $"SELECT {columnName} FROM {provider.BuildTableName(tableInfo)}{nolock} WHERE {nameMatchName} = \'{escapedName}\'";
            }

            try
            {
                using (IDbConnection connection = DbInfo.CreateAndOpenConnection())
                {
                    using (IDbTransaction transaction = provider.BeginTransaction(connection, Name, IsolationLevel.Unspecified))
                    {
                        // The increment runs before the read on the same connection and
                        // transaction, so the select sees the value this update wrote.
                        var rowsAffected = provider.ExecuteNonQuery(UpdateStatement, connection, transaction);

                        // Zero affected rows means no sequence with this name exists.
                        if (rowsAffected == 0)
                        {

                            throw new TransferException(string.Format(Localizable.Messages.SequenceObjectP0NotFoundInTheSpecifiedDatabase.Text, Name));
                        }

                        object rawValue = provider.ExecuteScalar(SelectStatement, connection, transaction);

                        transaction.Commit();

                        // A null read-back yields 0.
                        return rawValue == null ? 0 : Convert.ToInt64(rawValue);
                    }
                }
            }
            catch (DbProviderException err)
            {
                // Provider errors are wrapped with a localized prefix followed by the original
                // message.
                throw new TransferException(Localizable.Messages.ErrorUpdatingSequenceObject.Text + err.Message, err);
            }
        }

        /// <summary>
        /// Hides the base method. When DbInfo has no schema, the provider's default schema is used,
        /// and the CurrentValue column is added as Real.
        /// </summary>
        public new Table GetTableStructure()
        {
            var schema = DbInfo.Schema;
            if (string.IsNullOrWhiteSpace(schema))
            {
                schema = GetDefaultSchema(DbInfo);
            }
            var tableInfo = new TableInfo(TableName, schema);
            Table table = base.GetTableStructure(tableInfo);
            table.AddColumn(_CurrentValueColumnName, DataType.Real);
            return table;
        }
        
        private string GetDefaultSchema(DatabaseInfo databaseInfo)
        {
            return databaseInfo.GetProvider().GetDefaultSchema(databaseInfo);
        }

        /// <summary>
        /// Adds the same CurrentValue column when the base class asks for the structure of a given
        /// table.
        /// </summary>
        protected override Table GetTableStructure(TableInfo tableInfo)
        {
            Table table = base.GetTableStructure(tableInfo);
            table.AddColumn(_CurrentValueColumnName, DataType.Real);
            return table;
        }

        public new void CreateTableIfDoesNotExist()
        {
            try
            {
                base.CreateTableIfDoesNotExist(DbInfo, GetTableStructure());
            }
            catch (CPObjectPersistenceException err)
            {
                throw new TransferException(err.Message, err);
            }
        }

        /// <summary>
        /// Adds errors for a blank name, a BatchSize of zero or less, and a negative CurrentValue.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            if (string.IsNullOrWhiteSpace(Name))
            {
                context.Errors.Add(Name, Localizable.Messages.SequenceNameCannotBeNull.Text);
            }

            if (BatchSize <= 0)
            {
                context.Errors.Add(Name, Localizable.Messages.SequenceGeneratorBatchSizeMustBeGreaterThanZero.Text);
            }

            if (CurrentValue < 0)
            {
                context.Errors.Add(Name, Localizable.Messages.SequenceGenratorCurrentValueMustBeZeroOrGreater.Text);
            }
        }
    }
}
