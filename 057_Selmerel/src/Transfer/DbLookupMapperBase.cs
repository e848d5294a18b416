/*
 * Resolves a lookup value for one or more key values against a database, from the cache, from a
 * whole table loaded once up front, or from a pooled scalar query per miss. InitCommand and
 * SetParameterValues make the same choice between a parameterized command and a query text with
 * the values written in. That choice depends on whether the provider supports parameters, or for
 * ODBC whether the driver does. Unmapped keys go to HandleUnmappedValue, and the destination
 * field's current value is returned instead.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;

namespace Selmerel.Transfer;

public abstract class DbLookupMapperBase : CachedLookupMapperBase
{
    private readonly object _Locker = new();
    /// <summary>
    /// Volatile so the unlocked check in FillCacheWithAll sees a flag set by another thread.
    /// </summary>
    private volatile bool _RetrievedAll;

    public DbLookupMapperBase()
    {
    }

    public DbLookupMapperBase(DbLookupMapperBase source) : base(source) => CommandPoolSize = source.CommandPoolSize;

    /// <summary>
    /// Builds one command for the pool; the ODBC branch opens a connection only to read the driver
    /// attributes, and a driver without parameter support gets the Access-style command.
    /// </summary>
    internal override IDbCommand InitCommand()
    {
        IDbProvider provider = GetProvider();

        IDbCommand cmd = null;

        if (!provider.SupportsParameterizedQuery)
        {
            cmd = BuildAccessCommand(provider);
        }
        else if (DbInfo.GetProvider().ProviderType == DataProviderType.ODBC)
        {
            using (IDbConnection conn = DbInfo.CreateAndOpenConnection())
            {
                OdbcDbProviderBase odbcProvider = (OdbcDbProviderBase)DbInfo.GetProvider();
                var driverAttributes = odbcProvider.GetDriverAttributes(DbInfo, conn);
                if (driverAttributes.SupportsParameterizedQuery)
                {
                    cmd = BuildCommand(provider);
                }
                else //is access
                {
                    cmd = BuildAccessCommand(provider);
                }
            }
        }
        else
        {
            cmd = BuildCommand(provider);
        }

        // The configured timeout is applied whichever builder produced the command.
        cmd.CommandTimeout = DbInfo.CommandTimeOut;

        return cmd;
    }

    internal abstract IDbCommand BuildCommand(IDbProvider provider);
    internal abstract IDbCommand BuildAccessCommand(IDbProvider provider);

    internal abstract string BuildAccessQuery(IDbProvider provider, object[] paramValues);

    internal abstract void SetCommandParameters(IDbProvider provider, IDbCommand command, object[] paramValues);

    internal object RetrieveValue(object paramValue, IDataflowTask args)
    {
        return RetrieveValue(new[] { paramValue }, args);
    }

    /// <summary>
    /// With LoadAllItemsAtStart the cache is the only source and a miss never reaches the database.
    /// Otherwise, with CacheLookupItems true and keys {7}, a cache miss queries the database and a
    /// non-null result is cached for the next {7}.
    /// </summary>
    internal object RetrieveValue(object[] paramValues, IDataflowTask args)
    {
        if (LoadAllItemsAtStart && !_RetrievedAll)
            FillCacheWithAll();

        object val = null;

        if (CacheLookupItems || LoadAllItemsAtStart)
            val = LookupCache.Retrieve(paramValues);

        if (val == null && !LoadAllItemsAtStart)
        {
            val = RetrieveValueFromDb(paramValues, args);

            if (val != null && CacheLookupItems)
                LookupCache.Add(paramValues, val);
        }

        // On a miss, HandleUnmappedValue gets the comma-joined keys, and the method returns
        // whatever the destination field holds afterwards.
        if (val == null)
        {
            HandleUnmappedValue(GetString(paramValues), args);
            return args.Destination[DestinationFieldIndex];
        }

        return val;
    }

    /// <summary>
    /// The empty default makes FillCacheWithAll throw, so a derived class has to override this for
    /// LoadAllItemsAtStart to work.
    /// </summary>
    protected virtual string BuildRetrieveAllSql(IDbProvider provider)
    {
        return string.Empty;
    }

    internal void FillCacheWithAll()
    {
        // The size limit is cleared so the cache can hold every row.
        LookupCache.MaxItems = 0; //unlimited cache
        IDbProvider provider = GetProvider();
        if (_RetrievedAll) return;

        lock (_Locker)
        {
            // Checked again under the lock so only one thread runs the load.
            if (_RetrievedAll) return;

            // Set once loading ends, even on failure, so a failed load is not retried and later
            // lookups rely on the cache.
            try
            {
                string sql = BuildRetrieveAllSql(provider);
                if (string.IsNullOrEmpty(sql))
                    throw new TransferException(Localizable.Messages.NoSQLProvidedForLookupRetrieveAll.Text);

                using (IDbConnection conn = DbInfo.CreateAndOpenConnection())
                {
                    using (IDbCommand cmd = GetProvider().CreateCommand(sql, conn, DbInfo))
                    {
                        using (IDataReader reader = provider.ExecuteReader(cmd))
                        {
                            while (reader.Read())
                            {
                                // Column 0 holds the lookup value and columns 1 to NumberOfFields
                                // hold the key parts; rows whose first key part is null or DBNull
                                // are skipped.
                                if (reader[1] != null && reader[0] != null && reader[1] != DBNull.Value)
                                {
                                    object[] paramValues = new object[NumberOfFields];
                                    for (int i = 0; i < NumberOfFields; i++)
                                    {
                                        paramValues[i] = reader[i + 1];

                                        // DBNull becomes null and strings are trimmed, so a key
                                        // read as "AB " is stored under "AB".
                                        if (paramValues[i] is DBNull)
                                            paramValues[i] = null;
                                        else if (paramValues[i] is string)
                                            paramValues[i] = ((string)paramValues[i]).Trim();
                                    }

                                    LookupCache.Add(paramValues, reader[0]);
                                }
                            }
                        }
                    }
                }
            }
            catch (DbProviderException ex)
            {
                // Provider errors surface as MapperException; other exceptions pass through
                // unchanged.
                throw new MapperException(ex.Message, ex);
            }
            finally
            {
                _RetrievedAll = true;
            }
        }
    }

    /// <summary>
    /// Each call borrows a pooled command, fills in the key values, runs it on a new connection and
    /// returns the first column of the first row.
    /// </summary>
    internal virtual object RetrieveValueFromDb(object[] paramValues, IDataflowTask args)
    {
        try
        {
            IDbCommand cmd = CommandPool.Acquire();

            try
            {
                var provider = SetParameterValues(paramValues, cmd);

                using (IDbConnection conn = DbInfo.CreateAndOpenConnection())
                {
                    cmd.Connection = conn;
                    object res = provider.ExecuteScalar(cmd);

                    return res;
                }
            }
            catch (TransferException)
            {
                // TransferException is rethrown as is; any other failure is wrapped in
                // MapperException.
                throw;
            }
            catch (Exception ex)
            {
                throw new MapperException(ex.Message, ex);
            }
            finally
            {
                // The command goes back to the pool whether or not the query succeeded.
                if (cmd != null)
                    CommandPool.Return(cmd);
            }
        }
        catch (OperationCanceledException)
        {
            // Only a cancellation thrown by Acquire reaches this point, because the inner catch
            // wraps every other exception; the null result makes RetrieveValue treat the keys as
            // unmapped.
            return null;
        }
    }

    /// <summary>
    /// Either binds the values as parameters or rewrites CommandText with the values written in;
    /// for ODBC a connection is opened on every call to check the driver.
    /// </summary>
    private IDbProvider SetParameterValues(object[] paramValues, IDbCommand command)
    {
        IDbProvider provider = GetProvider();

        if (!provider.SupportsParameterizedQuery)
        {
            command.CommandText = BuildAccessQuery(provider, paramValues);
        }
        else if (provider.ProviderType == DataProviderType.ODBC)
        {
            using (IDbConnection conn = DbInfo.CreateAndOpenConnection())
            {
                OdbcDbProviderBase odbcProvider = (OdbcDbProviderBase)provider;
                if (odbcProvider.GetDriverAttributes(DbInfo, conn).SupportsParameterizedQuery)
                {
                    SetCommandParameters(provider, command, paramValues);
                }
                else //is access
                {
                    command.CommandText = BuildAccessQuery(provider, paramValues);
                }
            }
        }
        else
        {
            SetCommandParameters(provider, command, paramValues);
        }

        return provider;
    }

    public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        // IsValidated is set only when neither base verification nor the database check added
        // errors.
        int oldCount = context.Errors.Count;
        base.Verify(context, contextIndex, contextType);

        try
        {
            DbInfo?.GetProvider().VerifyDatabaseInfo(DbInfo, true);
        }
        catch (DbProviderException ex)
        {
            context.Errors.Add(new VerificationMessage(ex.Message)
            {
                ErrorInfo = new ErrorInfo(ex)
            });
        }

        if (oldCount == context.Errors.Count)
            IsValidated = true;
    }
}
