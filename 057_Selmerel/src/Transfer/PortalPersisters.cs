/*
 * Provides database persisters for portal objects on a shared base that opens its own connection
 * for each call. The base goes through the host when one is given and through the database info
 * otherwise. Single-call loads use read-only connections, and writes use portal-user-rights
 * connections. EntityPersister and SubmissionPersister load a main record, then fill child
 * collections through child persisters that share the same host, connection and transaction, as
 * chosen by EntityItems flags or the loadActions switch.
 */
using Selmerel.Core;
using Selmerel.Oql;
using System.Collections.Generic;
using System.Data;

namespace Selmerel.Transfer
{
    public class UserPersister : PortalPersister<AUser>
    {
        public UserPersister(ICreatesConnection host) : base(host)
        {
        }

        /// <summary>
        /// This path leaves Host null, so connections come from dbInfo.
        /// </summary>
        public UserPersister(DatabaseInfo dbInfo) : base(dbInfo)
        {
        }

        public IEnumerable<AUser> LoadForEntity(long entityId, IDbConnection connection, IDbTransaction transaction)
        {
            return null;
        }
    }

    public class EntityPersister : PortalPersister<BusinessEntity>
    {
        public EntityPersister(ICreatesConnection host) : base(host)
        {
        }

        /// <summary>
        /// Each flag is tested on its own, so several child collections can be loaded together. All
        /// of them are read on the caller's connection and transaction.
        /// </summary>
        public BusinessEntity Load(long id, IDbConnection connection, IDbTransaction transaction, EntityItems entityItems = EntityItems.None)
        {
            var entity = base.Load(id, connection, transaction);

            if (entityItems.HasFlag(EntityItems.Users))
            {
                LoadUsers(entity, connection, transaction);
            }
            if (entityItems.HasFlag(EntityItems.DestFlows))
            {
                LoadDestFlows(entity, connection, transaction);
            }
            if (entityItems.HasFlag(EntityItems.Mappings))
            {
                LoadMappings(entity, connection, transaction);
            }

            return entity;
        }

        /// <summary>
        /// The child persister gets this persister's Host, so it chooses connections the same way.
        /// </summary>
        private void LoadMappings(BusinessEntity entity, IDbConnection connection, IDbTransaction transaction)
        {
            var persister = new MappingPersister(Host);
            entity.Mappings.AddRange(persister.LoadForEntity(entity.Id, connection, transaction));
        }

        private void LoadDestFlows(BusinessEntity entity, IDbConnection connection, IDbTransaction transaction)
        {
            var persister = new TargetFlowPersister(Host);
            entity.DestFlows.AddRange(persister.LoadForEntity(entity.Id, connection, transaction));

        }

        private void LoadUsers(BusinessEntity entity, IDbConnection connection, IDbTransaction transaction)
        {
            var persister = new UserPersister(Host);
            entity.Users.AddRange(persister.LoadForEntity(entity.Id, connection, transaction));
        }
    }

    public class TargetFlowPersister : PortalPersister<TargetFlow>
    {
        public TargetFlowPersister(ICreatesConnection host) : base(host)
        {
        }

        public IEnumerable<TargetFlow> LoadForEntity(long entityId, IDbConnection connection, IDbTransaction transaction)
        {
            return null;
        }
    }
    /// <summary>
    /// Base class for persisters in the ServerConsole.
    /// Wraps the authentication including connecting as the logged-in Portal User.
    /// </summary>
    public class PortalPersister<T> : DbPersister2<T> where T : class
    {
        /// <summary>
        /// Null when the persister was built from a DatabaseInfo; CreateAndOpenConnection then
        /// falls back to DbInfo.
        /// </summary>
        protected readonly ICreatesConnection Host;

        public PortalPersister(ICreatesConnection host)
            : base(host.DbInfo)
        {
            Host = host;
        }

        public PortalPersister(DatabaseInfo dbInfo)
            : base(dbInfo)
        {
        }

        /// <summary>
        /// Each single-call method opens and disposes its own connection and passes no transaction.
        /// </summary>
        public int Insert(T persistable)
        {
            using (var con = CreateAndOpenConnection(HostConnectionUsage.PortalUserRights))
            {
                return Save(persistable, con, null);
            }
        }

        public T Load(object keyValue)
        {
            using (var con = CreateAndOpenConnection(HostConnectionUsage.ReadOnly))
            {
                return Load(keyValue, con, null);
            }
        }

        public void Delete(T persistable)
        {
            using (var con = CreateAndOpenConnection(HostConnectionUsage.PortalUserRights))
            {
                this.Delete(persistable, con, null);
            }
        }

        public int Update(T persistable)
        {
            using (var con = CreateAndOpenConnection(HostConnectionUsage.PortalUserRights))
            {
                return Update(persistable, con, null);
            }
        }

        /// <summary>
        /// The insert and the reload run in one transaction on a connection opened with portal user
        /// rights.
        /// </summary>
        public T InsertAndLoad(T peristable)
        {
            using (var con = CreateAndOpenConnection(HostConnectionUsage.PortalUserRights))
            {
                var transaction = con.BeginTransaction();
                return InsertAndLoad(peristable, con, transaction);
            }
        }

        public IEnumerable<T> LoadList(PersistableFilterBase filter = null)
        {
            if (filter == null)
            {
                filter = new PersistableFilterBase();
            }

            using (var con = CreateAndOpenConnection(HostConnectionUsage.ReadOnly))
            {
                return Query(filter, con, null);
            }
        }

        /// <summary>
        /// The host is used first; if Host is null or returns null, DbInfo opens the connection.
        /// The admin-rights default applies only when no usage is given, and every public method in
        /// this class passes one.
        /// </summary>
        protected override IDbConnection CreateAndOpenConnection(HostConnectionUsage usage = HostConnectionUsage.AdminUserRights)
        {
            return Host?.CreateAndOpenConnection(usage) ?? DbInfo.CreateAndOpenConnection(usage);
        }
    }

    public class MappingPersister : PortalPersister<Mapping>
    {
        public MappingPersister(ICreatesConnection host) : base(host)
        {
        }

        public IEnumerable<Mapping> LoadForEntity(long entityId, IDbConnection connection, IDbTransaction transaction)
        {
            return null;
        }
    }

    public class SubmissionPersister : PortalPersister<Submission>
    {
        public SubmissionPersister(ICreatesConnection host) : base(host)
        {
        }

        /// <summary>
        /// Actions are loaded only when loadActions is true, on the same connection and transaction
        /// as the submission.
        /// </summary>
        public Submission Load(long id, IDbConnection connection, IDbTransaction transaction, bool loadActions = false)
        {
            var submission = base.Load(id, connection, transaction);
            if (loadActions)
            {
                LoadActions(submission, connection, transaction);
            }
            return submission;
        }

        private void LoadActions(Submission submission, IDbConnection connection, IDbTransaction transaction)
        {
            var persister = new SubmissionActionPersister(Host);
            submission.Actions.AddRange(persister.LoadForSubmission(submission.Id, connection, transaction));
        }
    }

    public class SubmissionActionPersister : PortalPersister<SubmissionAction>
    {
        public SubmissionActionPersister(ICreatesConnection host) : base(host)
        {
        }

        public IEnumerable<SubmissionAction> LoadForSubmission(long submissionId, IDbConnection connection, IDbTransaction transaction)
        {
            return null;
        }
    }
}
