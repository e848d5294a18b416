using System.Collections.Concurrent;
using System.Collections;
using System.Data;
using System.Runtime.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

/// <summary>
/// Class that implements an on-disk <see cref="IEnumerable{TValue}"/> that
/// does not guarantee unique values in the backing collection.
/// </summary>
/// <typeparam name="TValue">The type of values being stored.</typeparam>
public class PersistedBag<TValue> : PersistedCollection, IEnumerable<TValue>, ICollection
{
    #region Private Fields

    private IDbCommand Insert;
    private DataType ValueDataType;

    private readonly ConcurrentQueue<TValue> _CommitBuffer = new();

    #endregion

    #region ICollection Override

    /// <summary>
    /// Sync object for this instance.
    /// </summary>
    public object SyncRoot { get; } = new();

    #endregion

    #region Constructors

    /// <summary>
    /// Instantiates a new instance of <see cref="PersistedBag{TValue}"/>
    /// </summary>
    /// <param name="commitCount">Specifies the number of buffered objects that will trigger a
    /// commit to the disk. Default value is 100.</param>
    public PersistedBag(int commitCount = 100)
        : base(commitCount)
    {
        Init();
    }

    /// <summary>
    /// Initializes a new instance of <see cref="PersistedBag{TValue}"/>
    /// </summary>
    /// <param name="filePath">Path to the on-disk file.</param>
    /// <param name="commitCount">Specifies the number of buffered objects that will trigger a
    /// commit to the disk. Default value is 100.</param>
    /// <param name="isExclusive">Specifies if this instace will be the only one to write to the
    /// backing file. Default value is true.</param>
    public PersistedBag(string filePath, int commitCount = 100, bool isExclusive = true)
        : base(filePath, commitCount, isExclusive)
    {
        Init();
    }

    #endregion

    #region Overridden Properties

    protected override int BufferCount => _CommitBuffer.Count;

    #endregion

    #region IEnumerable Implementation

    public void CopyTo(Array array, int index)
    {
        int i = index;
        foreach (TValue value in this)
        {
            array.SetValue(value, i++);
        }
    }

    /// <summary>
    /// Specifies whether this instance is synchronized. Returns false.
    /// </summary>
    public bool IsSynchronized => false;

    /// <summary>
    /// Returns an enumerator of the items in this instance.
    /// </summary>
    /// <returns>An instance of <see cref="IEnumerator{TValue}"/>.</returns>
    public IEnumerator<TValue> GetEnumerator()
    {
        // Flushes every buffered value, even below the commit count, so the query below also
        // returns values added since the last batch.
        CommitBuffer(true);
        using IDbConnection connection = SqliteDbInfo.CreateAndOpenConnection();
        using IDbCommand command = Provider.CreateCommand(
            $"SELECT {STR_ValueColumn} FROM {STR_TableName} ORDER BY ROWID",
            connection);

        command.CommandTimeout = SqliteDbInfo.CommandTimeOut;
        using IDataReader reader = Provider.ExecuteReader(command);
        while (reader.Read())
        {
            // Rows come back in ROWID order, which is insertion order; Object values are stored as
            // XML bytes and rebuilt by BuildObject.
            yield return (TValue)BuildObject(reader[0], ValueDataType);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion

    #region Initialization

    private void Init()
    {
        ValueType = typeof(TValue);
        ValueDataType = GetDataType(typeof(TValue));

        // A non-simple TValue is stored as XML, so it must implement ISerializable; other object
        // types are rejected when the bag is constructed.
        if (ValueDataType == DataType.Any && !typeof(TValue).ImplementsInterface(typeof(ISerializable)))
        {

            throw new ArgumentException(Localizable.Messages.TValueInBagMustEitherBeAValueTypeStringOrMustBeSerializable.Text);
        }
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();

        Insert = Provider.CreateCommand($"INSERT INTO {STR_TableName} ({STR_ValueColumn}) VALUES (?)");
        // Object values get a byte[] parameter type, because GetBytes turns them into XML bytes
        // before they are bound.
        AddParameter(Insert, STR_ValueColumn, typeof(TValue));
    }
    
    protected void AddParameter(IDbCommand? command, string name, Type type)
    {
        var dataType = GetDataType(type);
        var coreDbType = dataType == DataType.Any
            ? typeof(byte[]).GetCoreDbType()
            : type.GetCoreDbType();

        command!.Parameters.Add(
            Provider.CreateParameter(
                Provider.GetParameterName(name),
                coreDbType));
    }
    
    #endregion

    #region Public Methods

    /// <summary>
    /// Adds an object to the buffer of objects to be written to the disk and checks for the
    /// commit count.
    /// </summary>
    /// <param name="value">Object to add.</param>
    public void Add(TValue value)
    {
        _CommitBuffer.Enqueue(value);
        // Nothing is written until the buffer reaches CommitCount, so values added since the last
        // batch are not yet on disk.
        CommitBuffer();
    }

    protected override void OnClose()
    {
        // The remaining buffer is written before the insert command is disposed and before the
        // base class commits the transaction and deletes a file it created.
        CommitBuffer(true);

        Insert?.Dispose();

        base.OnClose();
    }

    #endregion

    #region Virtual Method Overrides

    protected override void WriteAndClearBuffer()
    {
        // Runs under the write lock taken by CommitBuffer, so RunDmlImp is called directly rather
        // than RunDml, which would take the same lock again.
        while (_CommitBuffer.TryDequeue(out TValue value))
        {
            // Every row goes through the shared write connection and transaction; rows become
            // durable only when CommitBuffer commits that transaction.
            RunDmlImp(Insert, [ValueDataType], value);
        }
    }

    protected override void CreateTable()
    {
        var table = new Table { Name = STR_TableName };

        var col = table.AddColumn(STR_ValueColumn, ValueDataType);
        col.AllowsNull = true;
        // The column is nullable because GetBytes binds null for a null value.
        col.CoreDbType = typeof(TValue).GetCoreDbType();

        string[] symbols = Provider.GetCreateTableScript(table, false, true);
        foreach (string symbol in symbols)
        {
            Provider.ExecuteNonQuery(symbol, SqliteDbInfo);
        }
    }

    /// <summary>
    /// Does nothing for a bag; stored values are kept.
    /// </summary>
    public sealed override void Clear()
    {
        //nothing to clear
    }

    #endregion
}
