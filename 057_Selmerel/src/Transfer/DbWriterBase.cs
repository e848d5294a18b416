using System;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Base of the database writers: the writer options of its layout, which fields it may write
    /// for each operation, the completion of written records and the table-level statements run
    /// around a load (identity generation, indexes, truncate).
    /// </summary>
    internal abstract class DbWriterBase : BaseWriter
    {
        protected DbWriterBase(DbLayoutBase layout)
            : base(layout, layout.WriterOptions)
        {
        }

        public new DbWriterOptions Options
        {
            get => _Options as DbWriterOptions;
            set => _Options = value;
        }

        /// <summary>
        /// The operations each field may be written for, by field index; set on Open.
        /// </summary>
        public WritePorts[] WriteableFields { get; protected set; }

        /// <summary>
        /// Turns true on the first record error.
        /// </summary>
        public bool HasErrors { get; set; }

        public override void Open()
        {
            SetWriteableFields();
        }

        /// <summary>
        /// Writers that write record by record override this; the others write in their own way
        /// (for example on Release).
        /// </summary>
        protected override void Write(RecordObject record)
        {
        }

        public virtual void IncrementErrorCount()
        {
            HasErrors = true;
        }

        /// <summary>
        /// A written record is passed on as the completed task of this writer.
        /// </summary>
        public virtual void RaiseWriteCompleted(RecordObject recordObject)
        {
            RaiseTaskCompleted(recordObject);
        }

        /// <summary>
        /// Every field the layout lets the writer write can be inserted and upserted; a
        /// system-generated field only when its ids are preserved, and it is never updated. Key
        /// fields are also the keys of deletes.
        /// </summary>
        protected virtual void SetWriteableFields()
        {
            var fields = Layout.Fields;
            var writeableFields = new WritePorts[fields.Count];

            for (int i = 0; i < fields.Count; i++)
            {
                var field = fields[i];

                if (!field.CanWrite)
                {
                    continue;
                }

                bool isSystemGenerated = field is DbLayoutFieldBase dbField && dbField.IsSystemGenerated;
                var ports = WritePorts.None;

                if (!isSystemGenerated || Options.PreserveSystemGeneratedIds)
                {
                    ports |= WritePorts.Insert | WritePorts.Upsert;
                }

                if (!isSystemGenerated)
                {
                    ports |= WritePorts.Update;
                }

                if (IsKey(i))
                {
                    ports |= WritePorts.Delete;
                }

                writeableFields[i] = ports;
            }

            WriteableFields = writeableFields;
        }

        /// <summary>
        /// The key fields named in the options, or the primary key when none are named.
        /// </summary>
        protected bool IsKey(int index)
        {
            var field = Layout.Fields[index];
            var keyFields = Options.KeyFields;

            if (keyFields != null && keyFields.Count > 0)
            {
                return keyFields.Contains(field.Name, StringComparer.OrdinalIgnoreCase);
            }

            return field.IsPrimaryKey;
        }

        public bool IsCreatable(int index)
        {
            return (WriteableFields[index] & (WritePorts.Insert | WritePorts.Upsert)) != 0;
        }

        /// <summary>
        /// With checkKeys, a key field is not updateable: it identifies the row.
        /// </summary>
        public bool IsUpdateable(int index, bool checkKeys = false)
        {
            if ((WriteableFields[index] & (WritePorts.Update | WritePorts.Upsert)) == 0)
            {
                return false;
            }

            return !checkKeys || !IsKey(index);
        }

        /// <summary>
        /// Updateable, key fields included.
        /// </summary>
        public bool IsUpdateableIncludingKeys(int index)
        {
            return IsUpdateable(index, false);
        }

        public bool IsDeleteKey(int index)
        {
            return WriteableFields[index].HasFlag(WritePorts.Delete);
        }

        public bool IsWriteable(int index)
        {
            return (WriteableFields[index] & (WritePorts.Insert | WritePorts.Update | WritePorts.Upsert)) != 0;
        }

        /// <summary>
        /// Runs one statement on the writer's database; an empty statement is not run.
        /// </summary>
        public int ExecuteCommand(string commandText, string description, IDbConnection connection,
            IDbTransaction transaction = null)
        {
            if (string.IsNullOrWhiteSpace(commandText))
            {
                return 0;
            }

            return SqlCommandWithDescription.Run(Options.DbInfo, commandText, description, TraceWriter, connection,
                transaction);
        }

        private bool KeepsSystemGeneratedIds =>
            Options.PreserveSystemGeneratedIds && Layout is DbLayout { HasSystemGeneratedKey: true };

        /// <summary>
        /// Lets the table take the written values of its system-generated key, when the options
        /// preserve them.
        /// </summary>
        protected void DisableIdentityGeneration(IDbConnection connection, IDbTransaction transaction)
        {
            if (!KeepsSystemGeneratedIds)
            {
                return;
            }

            TableInfo tableInfo = Options.DbInfo.TableInfo;
            string script = Options.DbInfo.GetProvider().GetDisableIdentityGenerationScript(tableInfo);

            ExecuteCommand(script, string.Format(Localizable.Strings.DisableIdentityGenerationOnP0, tableInfo),
                connection, transaction);
        }

        protected void EnableIdentityGeneration(IDbConnection connection, IDbTransaction transaction)
        {
            if (!KeepsSystemGeneratedIds)
            {
                return;
            }

            TableInfo tableInfo = Options.DbInfo.TableInfo;
            string script = Options.DbInfo.GetProvider().GetEnableIdentityGenerationScript(tableInfo);

            ExecuteCommand(script, string.Format(Localizable.Strings.EnableIdentityGenerationOnTableP0, tableInfo),
                connection, transaction);
        }

        protected void DisableIndexes(IDbConnection connection, IDbTransaction transaction)
        {
            if (!Options.DisableIndexesDuringLoad)
            {
                return;
            }

            RunCommands(Options.DbInfo.GetProvider().GetDisableIndexesScript(Options.DbInfo, Options.DbInfo.TableInfo),
                connection, transaction);
        }

        protected void EnableIndexes(IDbConnection connection, IDbTransaction transaction)
        {
            if (!Options.DisableIndexesDuringLoad)
            {
                return;
            }

            RunCommands(Options.DbInfo.GetProvider().GetEnableIndexesScript(Options.DbInfo, Options.DbInfo.TableInfo),
                connection, transaction);
        }

        private void RunCommands(SqlCommandWithDescription[] commands, IDbConnection connection, IDbTransaction transaction)
        {
            foreach (var command in commands)
            {
                command.Run(Options.DbInfo, TraceWriter, connection, transaction);
            }
        }
    }
}
