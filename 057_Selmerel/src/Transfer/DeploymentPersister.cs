/*
 * Loads and saves Deployment rows and reads content out of each deployment's cluster archive.
 * Queries go through a fresh DeploymentPersister bound to the same IServerComponentHost, which
 * also supplies connections and cached archives. LoadDeploymentConfigs and
 * LoadApiFlowFromDeployment open archive files with LorlaviaArchive and deserialize XML entries,
 * while LoadDashboard reads from the host's archive cache. SaveDeployment runs the deployment's
 * own verification before writing, and GetNonApiDeployment builds a raw SQL query in place of a
 * filter.
 */
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.DataContracts;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.VisualizationDashboard;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public class DeploymentPersister : DbPersisterWithParams<Deployment>
    {
        /// <summary>
        /// The host supplies the database info for the base persister as well as the connections
        /// and archive cache used below.
        /// </summary>
        public DeploymentPersister(IServerComponentHost host)
            : base(host.DbInfo) {
            Host = host;
        }

        /// <summary>
        /// The parameterless form binds to the global JaldaLinContext.Host.
        /// </summary>
        public DeploymentPersister()
            : this(JaldaLinContext.Host)
        {
        }

        IServerComponentHost Host { get; }

        /// <summary>
        /// The deployment configs held in the archives of the deployments the filter selects (all
        /// deployments when the filter is null), each stamped with its deployment id.
        /// </summary>
        public IEnumerable<DeploymentConfigBase> LoadDeploymentConfigs(DeploymentFilter filter)
        {
            var configs = new List<DeploymentConfigBase>();

            // ToList reads every matching deployment before any archive is opened.
            foreach (var deployment in LoadDeployments(filter).ToList())
            {
                // using var disposes each archive at the end of its loop pass, after all of its
                // config entries have been read.
                using var archive = LorlaviaArchive.Create(deployment.ClusterArchiveFilePath);

                foreach (var path in archive.GetFileList(FileType.Cfg))
                {
                    var config = (DeploymentConfigPersistable)XmlConverter.XmlToClassObject(
                        archive.CreateArchiveItemReadStream(path, new GlobalFileContext()),
                        typeof(DeploymentConfigPersistable));
                    // The id is written onto the config instance so each result can be traced back
                    // to the deployment whose archive held it.
                    config.Instance.DeploymentId = deployment.Id;
                    configs.Add(config.Instance);
                }
            }

            return configs;
        }

        /// <summary>
        /// Reads the API flow at flowPath from the archive of the deployment with this id.
        /// </summary>
        public RDataflowDocument LoadApiFlowFromDeployment(long deploymentId, string flowPath)
        {
            // First throws InvalidOperationException when no deployment has this id, before any
            // archive is opened.
            var deployment = LoadDeployments(new DeploymentFilter { Id = deploymentId }).First();

            using var archive = LorlaviaArchive.Create(deployment.ClusterArchiveFilePath);
            // flowPath is resolved as a display path inside the archive, not as an item name from
            // GetFileList.
            var stream = archive.CreateReadStreamDisplayPath(flowPath, new GlobalFileContext());

            return (RDataflowDocument)new XmlSerializer(typeof(RDataflowDocument)).Deserialize(stream);
        }

        public void SaveDeployment(Deployment deployment, IDbConnection connection, 
            IDbTransaction transaction = null)
        {
            var errors = deployment.Verify();

            // Only the first verification error is reported, and the deployment is written only
            // when Verify returns none.
            if (errors.Count > 0)
            {
                throw new TransferException(errors[0].Message);
            }

            // The caller's connection and optional transaction are passed through to the
            // update-or-insert.
            UpdateElseInsertWithParams(deployment, true, connection, transaction);
        }

        public override IEnumerable<Deployment> FetchAll(IDbConnection connection, IDbTransaction transaction)
        {
            // Queries with an empty DeploymentFilter through a new persister on the same host,
            // over the caller's connection but with a null transaction.
            return new DeploymentPersister(Host).Query(new DeploymentFilter(), connection, null);
        }

        public IEnumerable<Deployment> LoadDeployments(DeploymentFilter filter = null)
        {
            var ds = new DeploymentPersister(Host);
            using var connection = Host.CreateAndOpenConnection();
            
            return ds.Query(filter, connection, null);
        }

        public DashboardDisplay LoadDashboard(Deployment deployment) 
        {
            // Archives come from the host's cache, so a deployment whose archive isn't cached
            // yields null rather than an exception.
            var archive = Host.GetArchiveFromCache(deployment .ClusterArchiveFilePath);
            if (archive is null)
            {
                return null;
            }

            // Only the first dashboard entry is used; no entry, or a null list, also yields null.
            var itemName = archive.GetFileList(FileType.Dashboard)?.FirstOrDefault();

            if (string.IsNullOrEmpty(itemName)) 
            {
                return null;
            }

            var stream = archive.CreateArchiveItemReadStream(itemName);
            var serializer = new XmlSerializer(typeof(VisualizationDashboardDocument));
            // The document is deserialized and then serialized back, so DashboardContent holds
            // XmlConverter's form of it rather than the raw archive text.
            var document = (VisualizationDashboardDocument)serializer.Deserialize(stream);
            return new DashboardDisplay()
            {               
                Deployment = deployment,
                DashboardContent = XmlConverter.ClassObjectToXml(document, typeof(VisualizationDashboardDocument))
            };
        }

        /// <summary>
        /// Static, so one flag is shared by every persister instance in the process.
        /// </summary>
        public static bool DeploymentsUpdating { get; set; }

        /// <summary>
        /// Returns non-internal deployments that no FlowDocument catalog artifact points to. With
        /// deployments 1 (internal), 2 and 3 and a FlowDocument artifact for deployment 3, only
        /// deployment 2 comes back.
        /// </summary>
        public IEnumerable<Deployment> GetNonApiDeployment()
        {
            SqlBase query = BuildQuery();
            return ExecuteQuery(query);
        }

        private Deployment[] ExecuteQuery(SqlBase query) 
        {
             // Opens its own connection from DbInfo's provider instead of through Host, and
             // ToArray reads all rows before that connection is disposed.
             var provider = DbInfo.GetProvider();

            using var connection = provider.CreateAndOpenConnection(DbInfo);
           return RunSqlQuery(query, connection, null).ToArray();
        }

        private SqlBase BuildQuery() 
        {
            SqlQuery qry = new SqlQuery();

            SqlSelect select = new SqlSelect();
            select.AddStar();

            // Together with AddStar this forms SELECT * FROM Deployment.
            SqlFrom from = new SqlFrom(string.Empty, "Deployment", null);

            qry.Select = select;
            qry.From = from;

            qry.Where.AddBinaryExpression("IsInternal", false, SqlBinaryOperatorType.Equal);

            // The NOT IN condition is joined to the IsInternal test with AND, giving WHERE
            // IsInternal = false AND Id NOT IN (subquery).
            qry.Where.AddExpression(GetSubQuery(), SqlBinaryOperatorType.And);

            return qry;
        }

        private static SqlBinaryOperator GetSubQuery() 
        {
            SqlQuery qry = new SqlQuery();

            // DISTINCT lists each DeploymentId once, however many flow-document artifacts point to
            // it.
            SqlSelect select = new SqlSelect() { Distinct = new SqlDistinct {IsDistinct = true} };
            select.AddColumn("DeploymentId", null);

            // nameof uses the ResourceCatalogArtifact class name as the table name.
            SqlFrom from = new SqlFrom(string.Empty, nameof(ResourceCatalogArtifact), null);
            qry.Select = select;
            qry.From = from;

            qry.Where.AddBinaryExpression("ArtifactType", new SqlConstant(CatalogArtifactType.FlowDocument), SqlBinaryOperatorType.Equal);

            return new SqlBinaryOperator()
            {
                Left = new SqlColumn("Id"),
                Right = new SqlSubquery(qry),
                Operator = SqlBinaryOperatorType.NotIn
            };
        }
    }
}
