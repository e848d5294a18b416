using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
	/// <summary>
	/// DbPersister provides base level functionality for persisting objects to and from database.
	/// </summary>
	public class DbPersisterWithParams<T> : DbPersister2<T> where T : class
	{
		/// <summary>
		/// Per-instance lock that serializes command building and execution for this persister. C#
		/// lock is reentrant, so the public overloads can call the locked overloads on the same
		/// thread without deadlocking.
		/// </summary>
		protected readonly object _Locker = new object();
        public DbPersisterWithParams(DatabaseInfo dbInfo = null, bool buildUpdateCommand = false, bool buildDeleteCommand = false, bool addUpdateDtTmToWhereClause = true) 
            : base(dbInfo,addUpdateDtTmToWhereClause) { }

        public bool AddUpdateDtTmToWhereClause { get; set; }

        /// <summary>
		/// Persists an object of type 'T' to the database, inserting a new record.
		/// </summary>
		/// <returns>Number of rows affected</returns>
		public virtual int InsertWithParameters(T obj, bool getId)
		{
            lock (_Locker)
			{
				// A new connection is opened and disposed for each call, so the insert runs
				// without a caller's transaction.
				using (IDbConnection connection = CreateAndOpenConnection())
				{
					return InsertWithParameters(obj, getId, connection);
				}
			}
		}

		/// <summary>
		/// Persists an object of type 'T' to the database, updating an existing record.
		/// </summary>
		/// <returns>Number of rows affected</returns>
		public int UpdateWithParameters(T obj, bool suppressErrors = false)
		{
			lock (_Locker)
			{
				using (IDbConnection connection = CreateAndOpenConnection())
				{
					return UpdateWithParameters(obj, connection, null, suppressErrors);
				}
			}
		}

		/// <summary>
		/// Deletes an object (row) of Type 'T' from the database.
		/// </summary>
		/// <param name="obj">The identity of the object will be determined from properties of the object.</param>
		/// <returns>Returns the number of records affected. Returns 0 for no matching records.</returns>
		public int DeleteWithParameters(T obj)
		{
			using (var connection = CreateAndOpenConnection())
			{
				return DeleteWithParameters(obj, connection);
			}
		}

		/// <summary>
		/// Deletes an object (row) of Type 'T' from the database.
		/// </summary>
		/// <param name="obj">The identity of the object will be determined from properties of the object.</param>
		/// <returns>Returns the number of records affected. Returns 0 for no matching records.</returns>
		public int DeleteWithParameters(T obj, IDbConnection connection, IDbTransaction transaction = null)
		{
			lock (_Locker)
			{
				using (var cmd = SqlDomBuilder.BuildDeleteCommandWithParams(typeof(T)))
				{
					SqlDomBuilder.SetWhereClauseParameters(cmd, obj);
                    cmd.Connection = connection;
                    cmd.Transaction = transaction;

					var rowsAffected = Provider.ExecuteNonQuery(cmd);

					// Zero rows means the WHERE clause built from the object's properties matched
					// nothing. Delete never suppresses this, unlike update.
					if (rowsAffected == 0)
					{
						throw new CPException(string.Format(Localizable.Messages.ObjectP0CouldNotBeDeleted_TheRecordMayHaveBeenModifiedOrDeletedAfterItWasLoaded.Text, obj.GetType().Name));
					}
					return rowsAffected;
				}
			}
		}

        /// <summary>
        /// Persists an object of type 'T' to the database, inserting a new record.
        /// </summary>
        /// <returns>Number of rows affected</returns>
        public virtual int InsertWithParameters(T obj, bool getId, IDbConnection connection, IDbTransaction transaction = null)
        {
            lock (_Locker)
            {
                using (var cmd = SqlDomBuilder.BuildInsertCommandWithParams(typeof(T)))
                {
                    SqlDomBuilder.SetParameterValues(cmd, obj, true);
                    cmd.Connection = connection;
                    cmd.Transaction = transaction;
                    var rowsAffected = Provider.ExecuteNonQuery(cmd);
                    // The generated key is fetched only when the caller asks for it and the
                    // mapping has a system-generated column. Otherwise only the row count is
                    // returned.
                    if (SqlDomBuilder.SystemGeneratedColumn == null || !getId)
                    {
                        return rowsAffected;
                    }
                    // The key is read on the same connection and transaction right after the
                    // insert, so it refers to the row just inserted.
                    SqlDomBuilder.SystemGeneratedColumn.SetValue(obj, GetSystemGeneratedId(connection, transaction));
                    return rowsAffected;
                }
            }
        }

        private  long? GetSystemGeneratedId(IDbConnection connection, IDbTransaction transaction)
        {
            // Providers without generated-key support fall back to reading the sequence named by
            // the mapping.
            if(Provider.SupportsSystemGeneratedKeys)
            {
                return Provider.GetSystemGeneratedKey(connection, transaction);
            }
            var seqName = SqlDomBuilder.GetSequenceName();
            return Provider.GetSystemGeneratedKeyFromSequence(connection, transaction, seqName);
        }

        /// <summary>
        /// Persists an object of type 'T' to the database, updating an existing record or inserting a new one if none matched.
        /// </summary>
        /// <returns>Number of rows affected</returns>
        public int UpdateElseInsertWithParams(T obj, bool getId, IDbConnection connection, IDbTransaction transaction = null)
        {
            lock (_Locker)
            {
                // The update runs with errors suppressed, so a zero-row result falls through to an
                // insert instead of throwing. Both steps share the caller's connection and
                // transaction.
                var rowCount = UpdateWithParameters(obj,true, connection, transaction);
                return rowCount != 0 ? rowCount : InsertWithParameters(obj, getId, connection, transaction);
            }
        }

        /// <summary>
        /// Persists an object of type 'T' to the database, updating an existing record.
        /// </summary>
        /// <returns>Number of rows affected</returns>
        public int UpdateWithParameters(T obj, IDbConnection connection, IDbTransaction transaction = null, bool suppressError = false)
        {
            // Reorders the arguments so that suppressError comes before the connection in the
            // protected overload.
            return UpdateWithParameters(obj, suppressError, connection, transaction);
        }

        protected virtual int UpdateWithParameters(T obj, bool suppressError, IDbConnection connection, IDbTransaction transaction = null)
        {
            int rowsAffected = 0;
            lock (_Locker)
            {

                // Execute the command inside the transaction.
                using (var cmd = SqlDomBuilder.BuildUpdateCommandWithParams(typeof(T)))
                {
                    SqlDomBuilder.SetParameterValues(cmd, obj,false);
                    cmd.Connection = connection;
                    cmd.Transaction = transaction;

                    rowsAffected = Provider.ExecuteNonQuery(cmd);
                    // Throws the localized "modified or deleted after it was loaded" error unless
                    // the caller opted to receive 0 instead.
                    if (rowsAffected == 0 && !suppressError)
                    {
                        throw new CPException(string.Format(Localizable.Messages.ObjectP0CouldNotBeUpdated_TheRecordMayHaveBeenModifiedOrDeletedAfterItWasLoaded.Text, obj.GetType().Name));
                    }
                }
            }
            return rowsAffected;
        }

    }
}
