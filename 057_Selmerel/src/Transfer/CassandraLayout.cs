/*
 * Builds a CQL SELECT statement from the layout's fields, referenced layouts and child layouts,
 * and creates Cassandra-specific fields. GetCql calls AddElements for the column list, adds a
 * keyspace-qualified quoted table name, then AddWhereClause, and can end with ALLOW FILTERING.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    [Serializable]
    [DebuggerTypeProxy(typeof(BaseLayoutDebugView))]
    public class CassandraLayout : NoSqlLayout
    {
        public override BaseField CreateField()
        {
            return new CassandraLayoutField();
        }

        public override BaseLayout CreateLayout()
        {
            return new CassandraLayout();
        }

        /// <summary>
        /// Only the partition settings are checked, and only when ReaderOptions is a
        /// DbReaderOptions; base.Verify is not called, so fields are not verified here.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            (ReaderOptions as DbReaderOptions)?.VerifyPartitionInfo(context);
        }

        public string GetCql(DatabaseInfo dbInfo, string tableName, DbReaderOptions readerOptions, bool IsPreviewing = false)
        {
            var cqlBuilder = new StringBuilder();

            cqlBuilder.Append("SELECT ");
            AddElements(cqlBuilder);
            
            cqlBuilder.Append($"FROM \"{EscapeIdentifier(dbInfo.Keyspace)}\".\"{EscapeIdentifier(tableName)}\"");
            AddWhereClause(cqlBuilder, readerOptions.WhereClause);
            
            // ALLOW FILTERING is added only when AllowPartitionFilter is set and either the table
            // is not partitioned or a preview is being built.
            if (!readerOptions.PartitionTable || IsPreviewing)
            {
                cqlBuilder.Append(readerOptions.AllowPartitionFilter ? "ALLOW FILTERING" : string.Empty);
            }

            return cqlBuilder.ToString();
        }

        /// <summary>
        /// Example: "id = 1;" becomes " WHERE id = 1 ". A clause already starting with WHERE, in
        /// any case and after trimming, is kept as typed, and one trailing semicolon is removed.
        /// </summary>
        public StringBuilder AddWhereClause(StringBuilder builder, string whereClause)
        {
            if (string.IsNullOrEmpty(whereClause))
            {
                return builder;
            } 

            if (!whereClause.ToUpper().Trim().StartsWith("WHERE")) 
            {
                builder.Append(" WHERE");
            }

            builder.Append(" ");
            builder.Append(whereClause.Trim());
            // The clause is already trimmed, so a final ';' really is the last character here and
            // can be cut before the closing space.
            if (builder[builder.Length -1] == ';')
                builder.Length--;
            builder.Append(" ");

            return builder;
        }

        /// <summary>
        /// Each name is appended as ` "name" ,`, in the order fields, referenced, children, and the
        /// final character is then dropped to remove the trailing comma.
        /// </summary>
        public StringBuilder AddElements(StringBuilder builder)
        {
            for (var j = 0; j < Fields.Count; j++)
            {
                var field = (CassandraLayoutField)Fields[j];
                AppendElement(field.Name, builder);
            }

            for (var j = 0; j < Referenced.Count; j++)
            {
                AppendElement(Referenced[j].Name, builder);
            }

            for (var j = 0; j < Children.Count; j++)
            {
                AppendElement(Children[j].Name, builder);
            }

            builder.Length--;
            return builder;
        }

        private void AppendElement(string name, StringBuilder builder)
        {
            builder.Append($" \"{EscapeIdentifier(name)}\" ");
            builder.Append(",");
        }

        /// <summary>
        /// Doubles each double quote so the name can sit inside a quoted CQL identifier; null stays
        /// null.
        /// </summary>
        private static string EscapeIdentifier(string name)
        {
            return name?.Replace("\"", "\"\"");
        }
    }
}
