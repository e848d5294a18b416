/*
 * Reads and writes User rows in the tenant database named by JaldaLinContext.MultitenantConfig,
 * with CS0618 obsolete warnings turned off for the whole file. Query turns a filter into a query
 * DOM and runs it, Save inserts, and Update matches by key. The email and username variants set
 * their own WHERE clause, so they touch every row sharing that value. Each method takes the
 * caller's connection and optional transaction, so grouping several writes into one unit is up to
 * the caller.
 */
#pragma warning disable CS0618 // Type or member is obsolete

using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.DataContracts;

namespace MultitenantLandlordService.Persisters
{
    public class MultitenantAdminUserPersister : DbPersisterWithParams<User>
    {
        /// <summary>
        /// Read when each instance is constructed, so MultitenantConfig must already be set before
        /// the first instance is created.
        /// </summary>
        private static DatabaseInfo TenantDbInfo => JaldaLinContext.MultitenantConfig.TenantDbInfo;

        /// <summary>
        /// Get an instance of the <see cref="MultitenantAdminUserPersister"/> type
        /// </summary>
        public MultitenantAdminUserPersister()
            : base(TenantDbInfo) { }

        /// <inheritdoc />
        public IEnumerable<User> Query(IPersistableFilter filter, IDbConnection connection,
            IDbTransaction transaction = null)
        {
            var query = SqlDomBuilder.BuildQueryDomForFilter(typeof(User), filter, DbInfo.Schema);

            var startCount = filter?.StartAt ?? 0;
            var recordCount = filter?.MaxItems ?? 0;

            // With no filter, or a MaxItems of 0, no TOP clause is added. Otherwise the TOP count
            // also covers the skipped rows: StartAt 20 and MaxItems 10 gives TOP 30.
            if (recordCount != 0)
            {
                query.Topn = new SqlTopn
                {
                    Count = startCount + recordCount
                };
            }
            UpdateFilterQueryDom(query);

            return RunQuery(query, connection, transaction, startCount, recordCount);
        }

        /// <inheritdoc />
        public int Save(User obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            var insertQueryDom = SqlDomBuilder.BuildInsertCodeDom(obj, DbInfo.Schema);

            return RunSqlNonQuery(insertQueryDom, connection, transaction);
        }

        /// <inheritdoc />
        public int Delete(User obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            var type = obj.GetType();

            var deleteQueryDom = SqlDomBuilder.BuildDeleteCodeDomWithSchema(obj, DbInfo.Schema);
            // Replaces the WHERE clause from the builder, so the row is matched by EmailAddress
            // alone and every user with that address is deleted.
            deleteQueryDom.Where = GetWhereClauseForEmail(obj);

            return RunSqlNonQuery(deleteQueryDom, connection, transaction);
        }

        /// <inheritdoc />
        public int Update(User obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            var updateQueryDom = SqlDomBuilder.BuildUpdateCodeDomWithKeyAndSchema(obj, DbInfo.Schema);

            return RunSqlNonQuery(updateQueryDom, connection, transaction);
        }

        public int UpdateUserByEmail(User obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            var updateQueryDom = SqlDomBuilder.BuildUpdateCodeDom(obj, null, DbInfo.Schema);
            // Updates every row whose EmailAddress equals obj's, not only the row with obj's key.
            updateQueryDom.Where = GetWhereClauseForEmail(obj);
            return RunSqlNonQuery(updateQueryDom, connection, transaction);
        }

        public int UpdateUserByUsername(User obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            var updateQueryDom = SqlDomBuilder.BuildUpdateCodeDom(obj, null, DbInfo.Schema);
            // Same as above, but the rows are matched on UserName.
            updateQueryDom.Where = GetWhereClauseForUsername(obj);
            return RunSqlNonQuery(updateQueryDom, connection, transaction);
        }

        public int DeleteUserByEmail(User obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            var type = obj.GetType();

            var deleteQueryDom = SqlDomBuilder.BuildDeleteCodeDomWithSchema(obj, DbInfo.Schema);

            deleteQueryDom.Where = GetWhereClauseForEmail(obj);

            return RunSqlNonQuery(deleteQueryDom, connection, transaction);
        }

        /// <summary>
        /// Builds a single equality test of the named column against the value taken from obj.
        /// </summary>
        private Selmerel.Core.SqlWhere GetWhereClauseForEmail(User obj)
        {
            var whereClause = new Selmerel.Core.SqlWhere();
            whereClause.AddBinaryExpression("EmailAddress", obj.EmailAddress);
            return whereClause;
        }

        private Selmerel.Core.SqlWhere GetWhereClauseForUsername(User obj)
        {
            var whereClause = new Selmerel.Core.SqlWhere();
            whereClause.AddBinaryExpression("UserName", obj.UserName);
            return whereClause;
        }
    }
}
