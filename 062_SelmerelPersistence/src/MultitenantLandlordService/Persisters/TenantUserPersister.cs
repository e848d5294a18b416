/*
 * Runs user queries, inserts, updates and deletes against a tenant database through
 * DbPersisterWithParams, each taking the caller's connection and an optional transaction. Update
 * and delete either use the object's key or set the where clause to match on email address or user
 * name. Static helpers look up tenants in the tenant store named by the multitenant configuration.
 * CheckIfUserIsAuthorizeForTenant opens a tenant connection and queries users to decide access.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;
using SqlWhere = Selmerel.Core.SqlWhere;
using SqlUpdateDelete = Selmerel.Core.SqlUpdateDelete;
using SqlQuery = Selmerel.Core.SqlQuery;
using SqlInsert = Selmerel.Core.SqlInsert;
using SqlDelete = Selmerel.Core.SqlDelete;
using SqlUpdate = Selmerel.Core.SqlUpdate;

namespace MultitenantLandlordService.Persisters
{
    public class TenantUserPersister : DbPersisterWithParams<User>
    {
        public TenantUserPersister(DatabaseInfo dbInfo) : base(dbInfo, false, false, true)
        {
        }

        public IEnumerable<User> Query(IPersistableFilter filter, IDbConnection connection,
           IDbTransaction transaction = null)
        {
            SqlQuery dom = SqlDomBuilder.BuildQueryDomForFilter(typeof(User), filter);

            // A null filter, or MaxItems of 0, leaves the query without a top-n limit.
            int startAt = filter?.StartAt ?? 0;
            int maxItems = filter?.MaxItems ?? 0;

            if (maxItems != 0)
            {
                // The limit covers the skipped rows plus one page, and RunQuery receives both
                // values to cut the page out. For example, StartAt 20 and MaxItems 10 give a top-n
                // of 30.
                dom.Topn = new SqlTopn()
                {
                    Count = startAt + maxItems
                };
            }

            UpdateFilterQueryDom(dom);

            return RunQuery(dom, connection, transaction, startAt, maxItems);
        }

        public int Save(User obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            SqlInsert dom = SqlDomBuilder.BuildInsertCodeDom(obj);

            return RunSqlNonQuery(dom, connection, transaction);
        }

        public int Delete(User obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            SqlDelete dom = SqlDomBuilder.BuildDeleteCodeDom(obj);

            return RunSqlNonQuery(dom, connection, transaction);
        }

        public int Update(User obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            SqlUpdate dom = SqlDomBuilder.BuildUpdateCodeDomWithKey(obj);

            return RunSqlNonQuery(dom, connection, transaction);
        }

        public int UpdateUserByEmail(User obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            SqlUpdate dom = SqlDomBuilder.BuildUpdateCodeDom(obj);
            // The where clause becomes an email match, so every row with that EmailAddress is
            // updated.
            dom.Where = GetWhereClauseForEmail(obj);

            return RunSqlNonQuery(dom, connection, transaction);
        }

        public int UpdateUserByUsername(User obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            SqlUpdate dom = SqlDomBuilder.BuildUpdateCodeDom(obj);
            dom.Where = GetWhereClauseForUsername(obj);

            return RunSqlNonQuery(dom, connection, transaction);
        }

        public int DeleteUserByEmail(User obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            Type type = obj.GetType();
            // The delete is built from the type alone, so the email match is its only filter.
            SqlDelete dom = SqlDomBuilder.BuildDeleteCodeDom(type);
            dom.Where = GetWhereClauseForEmail(obj);

            return RunSqlNonQuery(dom, connection, transaction);
        }

        private SqlWhere GetWhereClauseForEmail(User obj)
        {
            var where = new SqlWhere();

            where.AddBinaryExpression("EmailAddress", obj.EmailAddress);
            return where;
        }

        private SqlWhere GetWhereClauseForUsername(User obj)
        {
            var where = new SqlWhere();

            where.AddBinaryExpression("UserName", obj.UserName);
            return where;
        }

        public bool CheckIfUserIsAuthorizeForTenant(TenantInfo tenantInfo, string email)
        {
            // The email is upper-cased to compare against NormalizedEmailAddress.
            var userQueryFilter = new UserQueryFilter()
            {
                NormalizedEmailAddress = email.ToUpper()
            };

            using (IDbConnection connection = tenantInfo.ServerDbInfo.CreateAndOpenConnection())
            {
                var users = Query(userQueryFilter, connection);
                // Only the first match is checked: a locked-out first user yields false, and an
                // unlocked one yields true. When nothing matches, the final line yields false.
                if (users != null && users.Count() >= 1)
                {
                    return  !users.First().IsLockedOut;
                }
  
                return users != null && users.Any();
            }
        }

        public static TenantInfo GetTenant(TenantInfoFilter tenantInfoFilter)
        {
            // Returns the first matching tenant, or the default when none match.
            return GetTenants(tenantInfoFilter).FirstOrDefault();
        }

        public static TenantInfo[] GetTenants(TenantInfoFilter tenantInfoFilter)
        {
            DatabaseInfo tenantDbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

            var persister = new TenantPersister(tenantDbInfo);
            // ToArray materializes the results before the connection to the tenant store is
            // disposed.
            using (IDbConnection connection = tenantDbInfo.CreateAndOpenConnection())
            {
                return persister.Query(tenantInfoFilter, connection).ToArray();
            }
        }
    }
}
