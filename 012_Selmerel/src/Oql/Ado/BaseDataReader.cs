/*
 * Base reader that parses query text with the connection's DataModelContext and exposes the result
 * through the ADO.NET reader API. The constructor runs Init, which either evaluates a single named
 * variable or hands the parsed query to ExecuteQuery, which a subclass provides. Column metadata
 * is kept twice. Columns is the ordinal-ordered list of names. ColumnHash maps each distinct name
 * to a ColumnInfo listing every ordinal that name occupies, so name lookups resolve duplicate
 * names to their first position. Values is what GetValue indexes by ordinal. Any failure during
 * construction is rethrown through the connection's CreateException.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Selmerel.Oql.Ado
{
    public abstract class BaseDataReader : AdoBaseReader
    {
        /// <summary>
        /// ExecuteVariable sets this false, since a variable produces a single value.
        /// </summary>
        protected bool MoreItems;

        protected bool _IsClosed;
        protected virtual IReadOnlyCollection<object> Values { get; set; }

        protected Dictionary<string, ColumnInfo> ColumnHash = new Dictionary<string, ColumnInfo>();
        protected List<string> Columns = new List<string>();

        /// <summary>
        /// Starts at -1, before any record.
        /// </summary>
        protected int _CurrentRecord = -1;

        protected BaseDataReader() { }

        protected BaseDataReader(BaseConnection connection, string queryText)
        {
            // Connection is assigned before Init so the catch block can use it to wrap the
            // failure, keeping the original exception as the inner one.
            try
            {
                Connection = connection;
                SqlQueryText = queryText;
                Init(connection, queryText);
            }
            catch (Exception e)
            {
                throw ((BaseConnection)Connection).CreateException(e.Message, e);
            }
        }

        protected virtual void Init(BaseConnection connection, string queryText)
        {
            // The parsed DOM is cast to OqlQuery; any other result throws InvalidCastException,
            // which the constructor rewraps.
            var query = (OqlQuery)Oql.GetOqlDom(connection.DataModelContext, queryText);

            // A non-blank select variable takes the single-value path; otherwise the query goes to
            // the subclass's ExecuteQuery.
            if (!string.IsNullOrWhiteSpace(query.Select.Variable))
                ExecuteVariable(query.Select.Variable);
            else
                ExecuteQuery(query);
        }

        protected IDbConnection Connection { get; set; }
        public string SqlQueryText { get; protected set; }
        public override int Depth => 0;
        public override int FieldCount => Columns.Count;
        protected bool Eof { get; set; }
        /// <summary>
        /// HasRows is only as accurate as the Eof flag that subclasses maintain.
        /// </summary>
        public override bool HasRows => !Eof;

        public override int RecordsAffected => -1;
        public override object this[string name]
        {
            get
            {
                // An unknown name yields -1 from GetOrdinal, and that -1 is passed straight to
                // GetValue.
                var ordinal = GetOrdinal(name);

                return GetValue(ordinal);
            }

        }

        public override bool IsClosed => _IsClosed;

        protected virtual void ExecuteQuery(OqlQuery query) => throw new NotSupportedException();

        /// <summary>
        /// Ordinals follow array order; names are either the bare element name or ToString(1) of
        /// the path.
        /// </summary>
        protected void BuildColumnList(ObjectPath[] columns, bool useElementNameOnly = false)
        {
            for (var i = 0; i < columns.Length; i++)
            {
                var col = columns[i];

                var columnName = useElementNameOnly ? col.MetaElement.Name : col.ToString(1);
                AddColumn(columnName, i, col.Type);
            }
        }

        protected void BuildColumnList(IEnumerable<IMetaElement> elements)
        {
            // The counter starts at -1 and is incremented first, so the first element gets ordinal
            // 0.
            var count = -1;
            foreach (var element in elements)
            {
                count++;
                var name = element is IColumn column ? column.Name : element.Name;

                // A blank resolved name is rejected, because ColumnHash and GetOrdinal key columns
                // by name.
                if (string.IsNullOrWhiteSpace(name))
                    throw new CPException(string.Format(Localizable.Messages.P0ResultedInABlankName_ElementIsIDbMetaElementP1_NameIsP2.Text, element.Name, (element is IDbMetaElement), element.Name));

                // Only IColumn elements carry a database type name; other elements get an empty
                // string.
                var dbTypeName = element is IColumn col ? col.DbDataTypeName : string.Empty;

                AddColumn(name, count, element.Type, dbTypeName);
            }
        }

        /// <summary>
        /// Every call appends to Columns, but ColumnHash holds one entry per name and collects
        /// ordinals. Columns "Id", "Name", "Id" give three names in Columns and
        /// ColumnHash["Id"].Indexes = [0, 2]. The type and DBMS type of the first occurrence are
        /// kept.
        /// </summary>
        private void AddColumn(string name, int index, Type type, string dbmsType = null)
        {
            Columns.Add(name);
            if (!ColumnHash.TryGetValue(name, out var hashInfo))
            {
                hashInfo = new ColumnInfo(type, name, new List<int>()) { DbmsType = dbmsType };
                ColumnHash.Add(name, hashInfo);
            }
            hashInfo.Indexes.Add(index);
        }


        /// <summary>
        /// Produces a one-column result named after the variable at ordinal 0, with no .NET type
        /// recorded.
        /// </summary>
        protected void ExecuteVariable(string variable)
        {
            Columns.Add(variable);
            ColumnHash.Add(variable, new ColumnInfo(null, variable, new List<int>() { 0 }));

            MoreItems = false;
            var objects = new List<object[]> { new[] { GetVariableValue(variable) } };
            Values = objects.ToArray();
        }

        /// <summary>
        /// Metadata for one distinct column name; the Type field is excluded from Newtonsoft JSON
        /// serialization.
        /// </summary>
        protected class ColumnInfo
        {
            public string DbmsType;
            public List<int> Indexes;
            public string Name;
            public DataType DataType;
            [JsonIgnore]
            public Type Type;

            public ColumnInfo(Type type, string name, List<int> indexes)
            {
                Type = type;
                // DataType is derived once, from the .NET type given at construction.
                DataType = type.GetDataTypeForNetType();
                Name = name;
                Indexes = indexes;
            }

            /// <summary>
            /// Turns raw text into the column's type. Blank text becomes null. Text is returned
            /// unchanged for string columns. DateTime, bool and Guid have their own rules, and
            /// anything else goes through Convert.ChangeType, which uses the current culture.
            /// </summary>
            public object Convert(string value, BaseConnection connection)
            {
                if (string.IsNullOrWhiteSpace(value))
                    return null;

                if (Type == value.GetType())
                    return value;

                if (Type == typeof(DateTime))
                {
                    // The current culture is used. Text that does not parse throws.
                    if (!DateTimeOffset.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind, out var d))
                        throw connection.CreateException($"Cannot parse date <{value}>.");
                    // DateTimeOffset parsing accepts text with or without an offset; the value is
                    // returned as machine-local time, so a value with an explicit offset is
                    // shifted to local.
                    return d.LocalDateTime;
                }

                if (Type == typeof(bool))
                {
                    // Only "0" and "1" are accepted; "true" or "false" throw.
                    if (value == "0") return false;
                    if (value == "1") return true;
                    throw connection.CreateException($"Cannot parse bool <{value}>.");
                }

                if (Type == typeof(Guid))
                {
                    // Guid.Parse throws FormatException for malformed text rather than the
                    // connector's exception.
                    var guid = Guid.Parse(value);
                    return guid;
                }

                return System.Convert.ChangeType(value, Type);

            }
        }

        protected virtual object GetVariableValue(string name) => throw new NotSupportedException();
        /// <summary>
        /// Every column reports "String" and typeof(string) whatever its ColumnInfo says; the real
        /// types only appear in GetSchemaTable.
        /// </summary>
        public override string GetDataTypeName(int ordinal) => "String";

        public override System.Collections.IEnumerator GetEnumerator()
        {
            // The enumerator yields nothing.
            yield break;
        }

        public override Type GetFieldType(int ordinal) => typeof(string);

        public override DataTable GetSchemaTable()
        {
            //Type => C# type
            //DBMSType => DB column data type
            //DataType => DataType
            var schemaTable = new DataTable("Schema");
            schemaTable.Columns.Add("NAME", typeof(string));
            schemaTable.Columns.Add("Type", typeof(string));
            schemaTable.Columns.Add("DBMSType", typeof(string));
            schemaTable.Columns.Add("DataType", typeof(DataType));

            // One schema row per ordinal, in order, so a duplicated name repeats the same info; a
            // column with no type, such as a variable, gets a null Type cell.
            foreach (var ci in Columns.Select(name => ColumnHash[name]))
            {
                schemaTable.Rows.Add(ci.Name, ci.Type?.FullName, ci.DbmsType, ci.DataType);
            }

            return schemaTable;
        }
        /// <summary>
        /// Only one result set is supported.
        /// </summary>
        public override bool NextResult() => false;

        public override void Close()
        {
            // Close only sets the flag; later checks through CheckReaderState then throw.
            _IsClosed = true;
        }

        protected override void CheckReaderState()
        {
            if (_IsClosed)
                throw ((BaseConnection)Connection).CreateException(Localizable.Messages.CallToAClosedReader.Text);
        }
        public override object GetValue(int ordinal) => Values.GetAt(ordinal);


        public override string GetName(int ordinal) => Columns[ordinal];

        public override int GetOrdinal(string name)
        {
            if (ColumnHash.TryGetValue(name, out var columnInfo))
            {
                // Duplicated names resolve to their first ordinal; unknown names return -1 instead
                // of throwing.
                return columnInfo.Indexes[0];
            }
            return -1;
        }
    }
}
