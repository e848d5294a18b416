/*
 * Hands out ids from a named database sequence. It reserves ranges in the database and serves them
 * from memory under a lock until the current range runs out. The provider is resolved on first use
 * and must support identity sequences.
 */
using System;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class SequenceIdGenerator
{
    private long _nextId;
    private long _maxId;
    private readonly DatabaseInfo _dbInfo;
    private ISupportsIdentitySequence _provider;
    private readonly string _sequenceName;
    private readonly object _lock = new object();

    public SequenceIdGenerator(DatabaseInfo dbInfo, string sequenceName)
    {
        _dbInfo = dbInfo;
        _sequenceName = sequenceName;
    }

    private ISupportsIdentitySequence Provider => _provider ??= GetProvider();

    /// <summary>
    /// An unset database info, or a provider without sequence support, throws
    /// InvalidOperationException. The result is cached by the Provider property.
    /// </summary>
    private ISupportsIdentitySequence GetProvider()
    {
        var provider = (_dbInfo.IsNotSet ? null : _dbInfo.GetProvider()) as ISupportsIdentitySequence;
        return provider ?? throw new InvalidOperationException("The database provider does not support identity sequences.");
    }

    /// <summary>
    /// The first call always reserves, because both counters start at zero. With blockSize 10 and a
    /// reserved start of 100, calls return 100 through 109, and the eleventh reserves again.
    /// </summary>
    public long GetNextId(int blockSize = 1)
    {
        lock (_lock)
        {
            if (_nextId >= _maxId)
            {
                using (var conn = _dbInfo.CreateAndOpenConnection(HostConnectionUsage.QueryExecution))
                {
                    var block = Provider.ReserveSequenceRange(_sequenceName, blockSize, conn);
                    _nextId = block;
                    _maxId = block + blockSize;
                }
            }

            return _nextId++;
        }
    }

    /// <summary>
    /// Reserves a new range of exactly count ids only when the current range has fewer than count
    /// left, and the unused ids of the old range are then dropped. A caller's connection is opened
    /// if needed and left open; otherwise a temporary connection is used.
    /// </summary>
    public long[] GetNextIds(int count, IDbConnection connection = null)
    {
        if (count <= 0)
            throw new ArgumentOutOfRangeException(nameof(count), "Count must be positive");

        lock (_lock)
        {
            long remainingCapacity = _maxId - _nextId;
            if (remainingCapacity < count)
            {
                long block;
                if (connection != null)
                {
                    if (connection.State != ConnectionState.Open)
                    {
                        connection.Open();
                    }

                    block = Provider.ReserveSequenceRange(_sequenceName, count, connection);
                }
                else
                {
                    using (var conn = _dbInfo.CreateAndOpenConnection(HostConnectionUsage.QueryExecution))
                    {
                        block = Provider.ReserveSequenceRange(_sequenceName, count, conn);
                    }
                }
                _nextId = block;
                _maxId = block + count;
            }
            
            var ids = new long[count];
            for (int i = 0; i < count; i++)
            {
                ids[i] = _nextId++;
            }
            
            return ids;
        }
    }

    /// <summary>
    /// Reserves straight from the database without the lock and without touching the in-memory
    /// range used by the other two methods.
    /// </summary>
    public long GetIdentityStart(int count, IDbConnection connection)
    {
        var start = Provider.ReserveSequenceRange(_sequenceName, count, connection);
        return start;
    }
}
