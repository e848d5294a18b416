/*
 * Persists REST API deployments together with their child deployment infos. A deployment holds a
 * list of infos, and each info is stored through a second persister. Saving writes the infos first
 * and then the deployment, all on the caller's connection and optional transaction. Loading reads
 * every deployment and then replaces each one's info list with infos loaded one by one by Id.
 */
using Selmerel.Oql;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Selmerel.Core
{
    /// <summary>
    /// Persister for RestApiDeployment.
    /// </summary>
    public class ApiDeploymentPersister : DbPersisterWithParams<RestApiDeployment>
    {
        private ApiDeploymentInfoPersister InfoPersister;

        public ApiDeploymentPersister()
            : base(null, false, false, true)
        {

        }

        public ApiDeploymentPersister(DatabaseInfo dbInfo)
            : base(dbInfo, true, true, true)
        {
            InfoPersister = new ApiDeploymentInfoPersister(dbInfo);
        }

        /// <summary>
        /// Each info is inserted or updated first, and then the deployment is saved. An Id of 0
        /// marks a row not yet stored, so it is inserted; any other Id is updated.
        /// </summary>
        public void SaveApiDeploymentInfo(RestApiDeployment deployment, IDbConnection connection, IDbTransaction transaction = null)
        {
            InfoPersister.SaveApiDeploymentInfos(deployment.Deployments.ToArray(), connection, transaction);

            if (deployment.Id == 0)
            {
                // The insert stores the generated key on the deployment (it returns the row
                // count), so the next save updates the row instead of inserting it again.
                InsertWithParameters(deployment, true, connection, transaction);
            }
            else
                UpdateWithParameters(deployment, false, connection, transaction);
        }

        public IEnumerable<RestApiDeployment> LoadAllDeployments(IDbConnection connection, IDbTransaction transaction)
        {
            // Passes no filter. ToArray fixes the query result, so the info lists replaced below
            // belong to the same objects that are returned.
            var deployments = Query((IPersistableFilter)null, connection, transaction).ToArray();

            for (int i = 0; i < deployments.Count(); i++)
            {
                // Only the Ids of the infos already on the deployment are used. For example, infos
                // with Ids [3, 7] are reloaded as two full rows in that order.
                var deploymentIds = deployments[i].Deployments.Select(d => d.Id).ToArray();

                deployments[i].Deployments = InfoPersister.LoadDeploymentInfos(deploymentIds, connection, transaction).ToList();
            }

            return deployments;
        }
    }

    /// <summary>
    /// Persister for ApiDeploymentInfo.
    /// </summary>
    public class ApiDeploymentInfoPersister : DbPersisterWithParams<ApiDeploymentInfo>
    {
        public ApiDeploymentInfoPersister(DatabaseInfo dbInfo)
            : base(dbInfo, true, true, true)
        {
        }

        /// <summary>
        /// Saves the infos one at a time, in array order.
        /// </summary>
        public void SaveApiDeploymentInfos(ApiDeploymentInfo[] deploymentInfos, IDbConnection connection, IDbTransaction transaction)
        {
            foreach (var deploymentInfo in deploymentInfos)
            {
                SaveApiDeploymentInfo(deploymentInfo, connection, transaction);
            }
        }

        public void SaveApiDeploymentInfo(ApiDeploymentInfo deploymentInfo, IDbConnection connection, IDbTransaction transaction)
        {
            if (deploymentInfo.Id == 0)
            {
                InsertWithParameters(deploymentInfo, true, connection, transaction);
            }
            else
                UpdateWithParameters(deploymentInfo, true, connection, transaction);
        }

        /// <summary>
        /// Makes one Load call per Id, in order. An empty array gives an empty list, and a repeated
        /// Id is loaded twice.
        /// </summary>
        public IEnumerable<ApiDeploymentInfo> LoadDeploymentInfos(long[] Ids, IDbConnection connection, IDbTransaction transaction)
        {
            List<ApiDeploymentInfo> toReturn = new List<ApiDeploymentInfo>();

            foreach (var id in Ids)
            {
                toReturn.Add(Load(id, connection, transaction));
            }

            return toReturn;
        }
    }
}
