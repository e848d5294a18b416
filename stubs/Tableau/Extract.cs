// Stand-in for the Tableau SDK's extract API (namespace Tableau), which no registry serves; written from
// the calls this product makes. It is not the vendor's code. Writing an extract file needs Tableau's
// native extract engine, which this stand-in does not have: new Extract(path) throws TableauException.

namespace Tableau
{
    /// <summary>The error the extract API raises.</summary>
    public class TableauException : Exception
    {
        public TableauException(string message) : base(message)
        {
        }
    }

    /// <summary>Column types of an extract table.</summary>
    public enum Type
    {
        Integer,
        Double,
        Boolean,
        Date,
        DateTime,
        Duration,
        CharString,
        UnicodeString,
        Spatial
    }

    /// <summary>An extract file (.tde/.hyper) holding tables.</summary>
    public sealed class Extract : IDisposable
    {
        public Extract(string path)
        {
            ArgumentException.ThrowIfNullOrEmpty(path);
            throw new TableauException(
                $"Cannot create the Tableau extract '{path}': this build carries a stand-in for the Tableau SDK, " +
                "which has no extract engine to write the file.");
        }

        public Table AddTable(string name, TableDefinition tableDefinition) =>
            throw new TableauException("The extract is not open.");

        public void Dispose()
        {
        }
    }

    /// <summary>The columns of an extract table, in order.</summary>
    public sealed class TableDefinition : IDisposable
    {
        private readonly List<(string Name, Type Type)> _columns = new List<(string Name, Type Type)>();

        public void AddColumn(string name, Type type)
        {
            ArgumentException.ThrowIfNullOrEmpty(name);
            _columns.Add((name, type));
        }

        public int GetColumnCount() => _columns.Count;

        public string GetColumnName(int columnNumber) => _columns[columnNumber].Name;

        public Type GetColumnType(int columnNumber) => _columns[columnNumber].Type;

        public void Dispose()
        {
        }
    }

    /// <summary>One row of values for a table definition; a value not set stays null.</summary>
    public sealed class Row : IDisposable
    {
        private readonly TableDefinition _tableDefinition;
        private readonly object[] _values;

        public Row(TableDefinition tableDefinition)
        {
            _tableDefinition = tableDefinition ?? throw new ArgumentNullException(nameof(tableDefinition));
            _values = new object[tableDefinition.GetColumnCount()];
        }

        public void SetInteger(int columnNumber, int value) => Set(columnNumber, value, Type.Integer);

        public void SetLongInteger(int columnNumber, long value) => Set(columnNumber, value, Type.Integer);

        public void SetDouble(int columnNumber, double value) => Set(columnNumber, value, Type.Double);

        public void SetBoolean(int columnNumber, bool value) => Set(columnNumber, value, Type.Boolean);

        public void SetString(int columnNumber, string value)
        {
            var type = _tableDefinition.GetColumnType(columnNumber);
            if (type != Type.CharString && type != Type.UnicodeString)
            {
                throw new TableauException($"Column {columnNumber} is of type {type}, not a string type.");
            }

            _values[columnNumber] = value;
        }

        internal object GetValue(int columnNumber) => _values[columnNumber];

        private void Set(int columnNumber, object value, Type expected)
        {
            var type = _tableDefinition.GetColumnType(columnNumber);
            if (type != expected)
            {
                throw new TableauException($"Column {columnNumber} is of type {type}, not {expected}.");
            }

            _values[columnNumber] = value;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A table of an open extract; rows go in with Insert.</summary>
    public sealed class Table
    {
        private Table()
        {
        }

        public void Insert(Row row) => throw new TableauException("The extract is not open.");
    }
}
