using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// One parameterized write statement (insert, update or delete) of a command set: Build writes
    /// its text and parameters into a command, SetParameters fills them from a record.
    /// </summary>
    internal abstract class DbStatement
    {
        protected DbStatement(CommandSetBase commandSet, bool usesKeyFields)
        {
            CommandSet = commandSet;
            UsesKeyFields = usesKeyFields;

            int count = Layout.Fields.Count;
            ParameterIndexes = Enumerable.Repeat(-1, count).ToArray();
            KeyParameterIndexes = Enumerable.Repeat(-1, count).ToArray();
        }

        public CommandSetBase CommandSet { get; }

        /// <summary>
        /// True for statements that find their rows by the key fields (update, delete).
        /// </summary>
        public bool UsesKeyFields { get; }

        /// <summary>
        /// When set, each value parameter names its source column.
        /// </summary>
        public bool AddSourceColumn { get; set; }

        protected DbLayout Layout => CommandSet.Layout;

        protected IDbProvider DbProvider => CommandSet.Options.DbInfo.GetProvider();

        protected string TableNameForSql => DbProvider.BuildTableName(CommandSet.Options.DbInfo.TableInfo);

        /// <summary>
        /// Position of the value parameter of each field in the command, by field index; -1 when
        /// the field has none.
        /// </summary>
        protected int[] ParameterIndexes { get; }

        /// <summary>
        /// Position of the WHERE parameter of each key field in the command, by field index.
        /// </summary>
        protected int[] KeyParameterIndexes { get; }

        public abstract void Build(IDbCommand command);

        public abstract void SetParameters(IDbCommand command, RecordObject record);

        public virtual bool ShouldBeSkipped(DbLayoutField field)
        {
            return false;
        }

        protected IDataParameter CreateParameter(DbLayoutField field)
        {
            return DbProvider.CreateParameter(
                DbProvider.GetParameterName(field.Index.ToString(CultureInfo.InvariantCulture)), field.CoreDbType);
        }

        /// <summary>
        /// Appends " WHERE key1 = ? AND key2 = ?" for the key fields of the writer options and adds
        /// their parameters.
        /// </summary>
        protected void BuildKeyWhere(StringBuilder sb, IDbCommand command)
        {
            bool isFirst = true;

            foreach (string keyName in Layout.WriterOptions.KeyFields)
            {
                var field = Layout.Fields.OfType<DbLayoutField>()
                    .FirstOrDefault(item => string.Equals(item.Name, keyName, StringComparison.OrdinalIgnoreCase));

                if (field == null)
                {
                    continue;
                }

                string suffix = "k" + field.Index.ToString(CultureInfo.InvariantCulture);

                sb.Append(isFirst ? " WHERE " : " AND ");
                isFirst = false;
                sb.Append($"{DbProvider.BuildColumnName(field.ColumnName)} = {DbProvider.GetParameterMarker(suffix)}");

                command.Parameters.Add(DbProvider.CreateParameter(DbProvider.GetParameterName(suffix), field.CoreDbType));
                KeyParameterIndexes[field.Index] = command.Parameters.Count - 1;
            }
        }

        protected void SetValueParameters(IDbCommand command, RecordObject record)
        {
            SetParameters(command, record, ParameterIndexes);
        }

        /// <summary>
        /// Fills the WHERE parameters built by BuildKeyWhere; the key fields are the same for
        /// every write port.
        /// </summary>
        protected void SetWhereParameters(IDbCommand command, RecordObject record, WritePorts port)
        {
            SetParameters(command, record, KeyParameterIndexes);
        }

        private void SetParameters(IDbCommand command, RecordObject record, int[] parameterIndexes)
        {
            for (int i = 0; i < parameterIndexes.Length; i++)
            {
                if (parameterIndexes[i] < 0)
                {
                    continue;
                }

                DbProvider.SetParameterValue(command, parameterIndexes[i], record[i] ?? DBNull.Value, DataType.Unknown);
            }
        }
    }
}
