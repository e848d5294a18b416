/*
 * Stores collection items in a table of an SQLite file, buffering new items in memory and writing
 * them in batches. Subclasses supply the buffer size, the method that drains the buffer and the
 * table schema. OnInitialize must run before any command, because it sets Provider and
 * SqliteDbInfo and, for an owned or missing file, creates the database and table. Writes share one
 * lazily opened connection and one lazily begun transaction, which is committed after each flush
 * or Clear and on close; Count opens its own connection. Values of data type Any are stored as XML
 * bytes and rebuilt on read.
 */
using System.IO;
using System.Data;
using Selmerel.Core;
using Selmerel.Database;

namespace Selmerel.Transfer;

/// <summary>
/// Abstract base class for all objects being backed into a disk file.
/// </summary>
public abstract class PersistedCollection: ProcessorBase
{
    #region Declarations

    /// <summary>
    /// Clear and GetCount spell this table name literally, so they must change together with it.
    /// </summary>
    public const string STR_TableName = "Dictionary";
    public const string STR_KeyColumn = "Key";
    public const string STR_ValueColumn = "Value";

    protected readonly ReaderWriterLockSlim _RwLock = new();
    protected bool IsExclusive = true;
    private readonly string _tenantName;
    private readonly bool _OwnsFile;
    private IDbTransaction _transaction;
    private IDbConnection _writeConnection;

    #endregion

    #region Constructors

    /// <summary>
    /// The temporary file belongs to this instance: OnInitialize always creates its database, and
    /// OnClose deletes it.
    /// </summary>
    protected PersistedCollection(int commitCount = 1000)
    {
        FilePath = TempFileManager.GetTempFileName(STR_TableName);
        _OwnsFile = true;
        Init(commitCount, true);
    }

    /// <summary>
    /// A caller's file is never deleted, and an existing one is reused without calling CreateTable.
    /// </summary>
    protected PersistedCollection(string filePath, int commitCount = 1000, bool isExclusive = true)
    {
        FilePath = filePath;
        Init(commitCount, isExclusive);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Counts only rows already on disk, so items still in the buffer are left out; the read lock
    /// makes it wait for a flush in progress.
    /// </summary>
    public int Count
    {
        get
        {
            _RwLock.EnterReadLock();
            try
            {
                return GetCount();
            }
            finally
            {
                _RwLock.ExitReadLock();
            }
        }
    }


    protected Type ValueType { get; set; }


    /// <summary>
    /// Reads the field, not WriteConnection, so RunDmlImp sets command.Connection first to make
    /// sure the connection is open before the transaction begins.
    /// </summary>
    protected IDbTransaction Transaction => _transaction ??= Provider.BeginTransaction(_writeConnection, STR_TableName, IsolationLevel.Unspecified);


    protected IDbConnection WriteConnection
    {
        get {
            if (_writeConnection == null)
                _writeConnection = SqliteDbInfo.CreateAndOpenConnection();
            return _writeConnection; 
        }
    }

    public bool IsReadOnly { get; set; }

    public string FilePath { get; set; }

    public int CommitCount { get; private set; }

    internal SqliteDbProvider Provider;

    internal DatabaseInfo SqliteDbInfo;

    protected abstract int BufferCount { get; }

    #endregion

    #region Initialization

    private void Init(int commitCount, bool isExclusive)
    {
        IsExclusive = isExclusive;

        // Zero is allowed: CommitBuffer then flushes whenever the buffer holds at least one item.
        if (commitCount < 0)
        {
            throw new ArgumentException(Localization.Localizable.Messages.CommitCountMustBeGreaterThanOrEqualToZero.Text);
        }

        CommitCount = commitCount;
    }

    #endregion

    #region Overridden Methods

    protected override void OnInitialize()
    {
        SqliteDbInfo = new DatabaseInfo()
        {
            Database      = FilePath,
            DataProvider  = DataProviderType.Sqlite,
            IsReadOnly    = IsReadOnly,
        };

        Provider = (SqliteDbProvider)JaldaLinContext.DbProvidersFreeToUse.GetArchiveProvider();
        // An owned temporary file is always set up; a caller's file is set up only when it does
        // not exist.
        if (_OwnsFile || !FileExists())
        {
            Provider.CreateDatabase(FilePath, SqliteDbInfo, IsExclusive);
            CreateTable();
        }
    }

    protected virtual bool FileExists()
    {
        return FilePath.FileExists();
    }

    protected override void OnClose()
    {
        // The pending transaction is committed before its connection is closed, so buffered writes
        // already flushed are kept.
        if (_transaction != null)
        {
            Provider.CommitTransaction(_transaction, STR_TableName);
            _transaction.Dispose();
        }

        if (_writeConnection != null)
        {
            Provider.CloseConnection(_writeConnection);
            _writeConnection.Dispose();
        }

        if (_OwnsFile)
        {
            DeleteFile();
        }

        base.OnClose();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Close();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Clearing the field makes the next write begin a new transaction.
    /// </summary>
    protected void CommitTransaction()
    {
        if (_transaction != null)
        {
            _transaction.Commit();
            _transaction = null;
        }
    }

    #endregion

    #region Public Methods

    public virtual void Clear()
    {
        using (IDbCommand command = Provider.CreateCommand("DELETE FROM Dictionary"))
        {
            RunDml(command, Array.Empty<DataType>());
            CommitTransaction();
        }
    }

    /// <summary>
    /// Commits the buffer provided that the buffer is not empty. Use when you need to save the content
    /// of the buffer to the disk before the parent class is closed.
    /// </summary>
    public void ForceCommit()
    {
        CommitBuffer(true);
    }

    #endregion

    #region Helper Methods

    protected void CommitBuffer(bool forced = false)
    {
        // With CommitCount 100 and no force, 99 buffered items return here and 100 go on; an empty
        // buffer returns even when forced.
        if (BufferCount == 0 || BufferCount < CommitCount && !forced)
        {
            return;
        }

        _RwLock.EnterWriteLock();
        try
        {
            // Checked again under the lock, since another thread may have flushed the buffer
            // meanwhile.
            if (BufferCount >= CommitCount | forced)
            {
                WriteAndClearBuffer();
            }
            CommitTransaction();
        }
        finally
        {
            _RwLock.ExitWriteLock();
        }
    }

    protected abstract void WriteAndClearBuffer();

    protected abstract void CreateTable();

    protected void DisposeCommand(IDbCommand? command)
    {
        if (command != null)
        {
            command.Dispose();
        }
    }

    private void DeleteFile()
    {
        //It is possible that the file may have already been removed.
        //This is simply a consequence of providing API to delete the file
        //in addition to cleaning it up.
        if (FileExists())
        {
            Selmerel.Core.FilePath.DeleteFile(FilePath);
        }
    }

    /// <summary>
    /// Null and typed values pass through unchanged; only Any values are serialized to XML bytes,
    /// which BuildObject turns back into ValueType.
    /// </summary>
    protected object? GetBytes(object? obj, DataType dataType)
    {
        object? value = obj;

        if (value == null)
        {
            return null;
        }

        if (dataType != DataType.Any)
        {
            return value;
        }

        using (var stream = new MemoryStream())
        {
            XmlConverter.ClassObjectToXml(obj, stream);
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Any failure is rethrown as InvalidOperationException that keeps the message and inner
    /// exception.
    /// </summary>
    protected int RunDml(IDbCommand command, DataType[] dataTypes, params object?[] paramValues)
    {
        _RwLock.EnterWriteLock();
        try
        {
            return RunDmlImp(command, dataTypes, paramValues);
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException(ex.Message, ex);
        }
        finally
        {
            _RwLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// Takes no lock; the lock is created without recursion support, so code already holding the
    /// write lock, such as WriteAndClearBuffer under CommitBuffer, must call this instead of
    /// RunDml.
    /// </summary>
    protected int RunDmlImp(IDbCommand command, DataType[] dataTypes, params object?[] paramValues)
    {
        SetParameters(command, dataTypes, paramValues);

        command.Connection = WriteConnection;
        command.Transaction = Transaction;

        return Provider.ExecuteNonQuery(command);
    }

    protected void SetParameters(IDbCommand command, DataType[] dataTypes, params object?[] paramValues)
    {
        // Pairs parameters and values by position and stops at the shorter list; dataTypes must
        // cover every pair used, while empty arrays, as Clear passes, set nothing.
        for (int i = 0; i < command.Parameters.Count && i < paramValues.Length; i++)
        {
            IDataParameter param = (IDataParameter)command.Parameters[i];
            param.Value = GetBytes(paramValues[i], dataTypes[i]);
        }
    }

    private int GetCount()
    {
        using (IDbConnection connection = SqliteDbInfo.CreateAndOpenConnection())
        {
            using (IDbCommand command = Provider.CreateCommand(
                       "SELECT COUNT(*) FROM Dictionary",
                       connection))
            {
                command.CommandTimeout = SqliteDbInfo.CommandTimeOut;

                object countVal = Provider.ExecuteScalar(command);

                return Convert.ToInt32(countVal);
            }
        }
    }

    protected static DataType GetDataType(Type type)
    {
        var dataType = type.GetDataTypeForNetType();

        // Types without a mapped data type are treated as Any and therefore stored serialized.
        if (dataType == DataType.Unknown)
        {
            dataType = DataType.Any;
        }

        return dataType;
    }

    protected object? BuildObject(object? value, DataType dataType)
    {
        if (dataType != DataType.Any)
        {
            return value;
        }

        // For Any the stored value must be the byte array that GetBytes produced.
        using (var stream = new MemoryStream((byte[])value))
        {
            return XmlConverter.XmlToClassObject(stream, ValueType);
        }
    }

    #endregion
}
