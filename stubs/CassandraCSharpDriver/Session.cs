// Stand-in for the session, statement and row classes of the DataStax C# driver for Apache Cassandra
// (namespace Cassandra), which no registry serves; written from the calls this product makes. It is not the
// vendor's code. No session is ever opened by this stand-in (Cluster.Connect throws NoHostAvailableException);
// statements, row sets and rows hold and hand out what they are given.
using System.Collections;

namespace Cassandra
{
    /// <summary>A statement the session can run.</summary>
    public interface IStatement
    {
    }

    /// <summary>A CQL query text with its bound values.</summary>
    public class SimpleStatement : IStatement
    {
        public SimpleStatement(string query, params object[] values)
        {
            QueryString = query;
            QueryValues = values ?? Array.Empty<object>();
        }

        public string QueryString { get; }

        public object[] QueryValues { get; }
    }

    /// <summary>A connection to the cluster that runs CQL statements.</summary>
    public interface ISession : IDisposable
    {
        RowSet Execute(string cqlQuery);

        Task<RowSet> ExecuteAsync(IStatement statement);
    }

    /// <summary>The result of a query: its columns and its rows, in order.</summary>
    public class RowSet : IEnumerable<Row>
    {
        private readonly List<Row> _rows;

        public RowSet(CqlColumn[] columns, IEnumerable<Row> rows)
        {
            Columns = columns ?? Array.Empty<CqlColumn>();
            _rows = rows?.ToList() ?? new List<Row>();
        }

        public CqlColumn[] Columns { get; }

        public IEnumerator<Row> GetEnumerator()
        {
            return _rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>One row of a result: a value per column, read by position or by column name.</summary>
    public class Row
    {
        private readonly object[] _values;
        private readonly CqlColumn[] _columns;

        public Row(object[] values, CqlColumn[] columns)
        {
            _values = values ?? Array.Empty<object>();
            _columns = columns ?? Array.Empty<CqlColumn>();
        }

        public int Length => _values.Length;

        public object this[int index] => _values[index];

        public T GetValue<T>(string name)
        {
            var value = _values[GetIndex(name)];
            return value == null ? default : (T)value;
        }

        private int GetIndex(string name)
        {
            var index = Array.FindIndex(_columns, column => column.Name == name);
            if (index < 0)
            {
                throw new ArgumentException($"Column {name} not found");
            }

            return index;
        }
    }
}
