using System;
using System.Data;
using System.Linq;
using System.Text;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Selects the row of a record by the key fields, to find out whether it exists.
    /// </summary>
    internal class DbStatementSelect : DbStatement
    {
        public DbStatementSelect(CommandSetBase commandSet) : base(commandSet, true)
        { }

        /// <summary>
        /// By field index: true for the fields the WHERE clause compares, the key fields.
        /// </summary>
        public bool[] DbFieldsUsedInConditions =>
            Layout.Fields.Cast<BaseField>()
                .Select(item => Layout.WriterOptions.KeyFields.Contains(item.Name, StringComparer.OrdinalIgnoreCase))
                .ToArray();

        public override void Build(IDbCommand command)
        {
            var stmt = new StringBuilder("SELECT 1 FROM " + TableNameForSql);
            BuildKeyWhere(stmt, command);

            command.CommandText = stmt.ToString();
        }

        public override void SetParameters(IDbCommand command, RecordObject record)
        {
            SetWhereParameters(command, record, WritePorts.None);
        }
    }
}
