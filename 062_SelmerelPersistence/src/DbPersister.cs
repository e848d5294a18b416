/*
 * Loads, saves and deletes records through a CPDatabaseLoader and a CPDatabaseStorage built from
 * one DatabaseInfo. The constructor decides connection ownership. With only a DatabaseInfo, it
 * opens and closes its own connection for each save. With a supplied connection or transaction, it
 * uses those and leaves committing and disposing a supplied transaction to the caller. Every
 * constructor calls Init, because the loader and provider come from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;


namespace Selmerel.Persistence
{
    public class DbPersister
	{
	    private readonly bool _OwnsConnection = false;
	    private DatabaseInfo DbInfo;
	    private CPDatabaseLoader CPDatabaseLoader;

	    private IDbProvider Provider { get; set; }

		public IDbTransaction Transaction { get; private set; }

		public IDbConnection Connection { get; private set; }

		public void Delete(CPPrimaryKey pk)
		{
		    // Delete is a load, a flag and a save, so it follows Save's connection and transaction
		    // rules and fails if the load fails.
		    AutoPersistObject obj = Load(pk);
			obj.IsDeleted = true;
			Save(obj);
		}

		public AutoPersistObject Load(CPPrimaryKey pk)
		{
			// Inside a supplied transaction, the load joins it. Otherwise an owning persister
			// loads through Provider and a borrowed one through Connection.
			if (Transaction != null)
			{
				return CPDatabaseLoader.Load(pk, Connection, Transaction);
			}
		    return _OwnsConnection ? CPDatabaseLoader.Load(pk, Provider) : CPDatabaseLoader.Load(pk, Connection);
		}

		public AutoPersistObject Load(string dequeueQuery, CPMetaObject meta, IDbConnection connection, IDbTransaction transaction)
		{
			return CPDatabaseLoader.Load(meta, dequeueQuery, connection, transaction);
		}

		public IEnumerable<AutoPersistObject> LoadMultiple(string dequeueQuery, INamed meta, IDbConnection connection, IDbTransaction transaction = null)
		{
			return CPDatabaseLoader.LoadMultiple(meta, dequeueQuery, connection, transaction);
		}

		public void Save(CPTopObject obj)
		{
			IDbConnection connection;
			try
			{
				if (_OwnsConnection)
				{
					connection = CPMetaModel.Instance.CreateConnection();
					Provider.OpenConnection(connection);
				}
				else
				{
					connection = Connection;
					// A borrowed connection is opened only when it is Closed, through the meta
					// model's provider, and it is never closed here.
					if (connection.State == ConnectionState.Closed)
					{
						CPMetaModel.Instance.DataProvider.OpenConnection(connection);
					}
				}
			}
			catch (Exception ex)
			{
				throw new CPPersistenceException(string.Format(Localization.Localizable.Messages.ErrorConnectingToDatabase_P0.Text, ex.Message));
			}

			// Without a supplied Transaction, a local one is begun, committed after a successful
			// save, and disposed in finally. A failed save leaves it disposed uncommitted.
			IDbTransaction transaction = Transaction ?? connection.BeginTransaction();
			var dbStorage = new CPDatabaseStorage(obj, DbInfo);

			try
			{
				dbStorage.Save(obj, transaction, DbInfo.GetProvider());

				if(Transaction == null)
					transaction.Commit();
			}
			finally
			{
				if (Transaction == null)
					transaction.Dispose();
				if (_OwnsConnection && connection != null && connection.State != ConnectionState.Closed)
				{
					connection.Close();
				}
			}
		}

		public bool IsStale(CPPrimaryKey key, DateTime lastUpdateDateTime)
		{
			return CPDatabaseLoader.IsStale(key, lastUpdateDateTime, Provider);
		}

        public DbPersister(DatabaseInfo dbInfo, IDbConnection connection)
		{
			Connection = connection;
			Init(dbInfo);
		}

        public DbPersister(DatabaseInfo dbInfo, IDbTransaction transaction)
		{
			Connection = transaction.Connection;
			Transaction = transaction;
			Init(dbInfo);
		}

        private void Init(DatabaseInfo dbInfo)
		{
			DbInfo = dbInfo;
			CPDatabaseLoader = new CPDatabaseLoader(DbInfo);
			Provider = dbInfo.GetProvider();
		}

		public DbPersister(DatabaseInfo dbInfo, IDbConnection connection, IDbTransaction transaction)
		{
			Connection = connection;
			Transaction = transaction;
			Init(dbInfo);
		}

        public DbPersister(DatabaseInfo dbInfo)
		{
			_OwnsConnection = true;
			Init(dbInfo);
		}
	}
}
