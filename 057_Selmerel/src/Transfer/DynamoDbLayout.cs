/*
 * Builds a PartiQL SELECT statement for DynamoDB from the layout's fields, referenced layouts and
 * child layouts, and creates DynamoDB-specific fields. GetPartiql chains AddElements, SetTableName
 * and GetFinalQuery on one StringBuilder, taking the table, index and where clauses from the data
 * source item. A where clause typed by the user takes priority, and a separate where clause is
 * joined to it with AND.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    [Serializable]
    [DebuggerTypeProxy(typeof(BaseLayoutDebugView))]
    public class DynamoDbLayout : NoSqlLayout
    {
        /// <summary>
        /// Set from the last call to GetPartiql.
        /// </summary>
        protected Dataflow.DataflowItemDataSourceDynamoDb ItemData { get; set; }
        public override BaseField CreateField()
        {
            return new DynamoDbLayoutField();
        }

        public override BaseLayout CreateLayout()
        {
            return new DynamoDbLayout();
        }

        /// <summary>
        /// IndexSelected is read with .Value, so it must have a value or an
        /// InvalidOperationException is thrown.
        /// </summary>
        public string GetPartiql(Dataflow.DataflowItemDataSourceDynamoDb itemData)
        {
            ItemData = itemData;
            var partiqlBuilder = new StringBuilder();
            partiqlBuilder.Append("SELECT ");
            AddElements(partiqlBuilder);
            SetTableName(partiqlBuilder, itemData.TableName, itemData.IndexSelected.Value, itemData.IndexedTable);
            partiqlBuilder.Append(" ");
            GetFinalQuery(partiqlBuilder, itemData.WhereClauseUserQuery, itemData.WhereClause);

            return partiqlBuilder.ToString();
        }

        /// <summary>
        /// The user's query wins: with both present the result reads like "WHERE a = 1 AND b = 2";
        /// with only whereClause it is "WHERE b = 2"; with neither nothing is added.
        /// </summary>
        public StringBuilder GetFinalQuery(StringBuilder builder, string whereClauseUserQuery, string whereClause)
        {
            if (!string.IsNullOrEmpty(whereClauseUserQuery))
            {
                CheckWhereClause(builder, whereClauseUserQuery, whereClause);
            }
            else if (!string.IsNullOrEmpty(whereClause))
            {
                builder.Append("WHERE ");
                builder.Append(whereClause);
            }

            return builder;
        }

        /// <summary>
        /// Assumes whereClauseUserQuery is non-empty, which GetFinalQuery checks before calling.
        /// </summary>
        private void CheckWhereClause(StringBuilder builder, string whereClauseUserQuery, string whereClause)
        {
            if (whereClauseUserQuery[whereClauseUserQuery.Length - 1] == ';')
            {
                whereClauseUserQuery = whereClauseUserQuery.Remove(whereClauseUserQuery.Length - 1);
            }

            var clause = whereClauseUserQuery.ToUpper();

            // The check looks for WHERE anywhere in the text, in any case, not only at the start.
            if (!clause.Contains("WHERE"))
            {
                var clauseBuilder = new StringBuilder();
                clauseBuilder.Append("WHERE ");
                clauseBuilder.Append(whereClauseUserQuery);
                whereClauseUserQuery = clauseBuilder.ToString();
            }

            builder.Append(whereClauseUserQuery);

            if (!string.IsNullOrEmpty(whereClause))
            {
                builder.Append(' ');
                builder.Append("AND ");
                builder.Append(whereClause);
            }
        }

        /// <summary>
        /// With an index selected the FROM target is "table"."index"; otherwise it is the quoted
        /// table name alone.
        /// </summary>
        public StringBuilder SetTableName(StringBuilder builder, string tableName, bool indexChecked, string indexTableName)
        {
            if (indexChecked)
            {
                builder.Append($"FROM \"{EscapeIdentifier(tableName)}\".\"{EscapeIdentifier(indexTableName)}\"");
                return builder;
            }

            builder.Append($"FROM \"{EscapeIdentifier(tableName)}\"");
            return builder;
        }

        /// <summary>
        /// Appends ` "name" ,` for each field, referenced layout and child layout in that order,
        /// then drops the last character to remove the trailing comma.
        /// </summary>
        public StringBuilder AddElements(StringBuilder builder)
        {
            for (var j = 0; j < Fields.Count; j++)
            {
                var field = (DynamoDbLayoutField)Fields[j];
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
        /// Doubles each double quote so the name can sit inside a quoted identifier; null stays
        /// null.
        /// </summary>
        private static string EscapeIdentifier(string name)
        {
            return name?.Replace("\"", "\"\"");
        }
    }
}
