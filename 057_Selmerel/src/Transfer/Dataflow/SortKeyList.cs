using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The keys of a sort in priority order, with the arrays the key comparers are built from.
    /// </summary>
    [Serializable]
    public class SortKeyList : List<SortKey>
    {
        public SortKeyList()
        {
        }

        public SortKeyList(IEnumerable<SortKey> keys)
            : base(keys)
        {
        }

        public string[] GetFieldNames() => this.Select(key => key.FieldName).ToArray();

        public bool[] GetDescending() => this.Select(key => key.IsDescending).ToArray();

        /// <summary>
        /// The key fields as paths validated against the meta of <paramref name="root"/>; field
        /// names are taken relative to that meta.
        /// </summary>
        public ObjectPath[] GetPaths(ObjectPath root) =>
            this.Select(key => new ObjectPath(key.FieldName).GetValidated(root.Meta, true)).ToArray();

        /// <summary>
        /// The keys as ORDER BY columns; a qualified field name ("alias.column") keeps its alias.
        /// </summary>
        public SqlExpressionList ToSqlExpressionList()
        {
            var list = new SqlExpressionList();
            foreach (var key in this)
            {
                var name = key.FieldName ?? string.Empty;
                var dot = name.LastIndexOf('.');
                var column = new SqlColumn
                {
                    TableAlias = dot > 0 ? name.Substring(0, dot) : null,
                    Name = dot > 0 ? name.Substring(dot + 1) : name
                };
                list.Add(new SqlOrderByColumn(column, key.IsDescending));
            }

            return list;
        }
    }
}
