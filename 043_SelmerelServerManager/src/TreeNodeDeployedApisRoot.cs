/*
 * Root node titled "Rest APIs" that lists endpoint paths across REST API configs, with one child
 * per full path and that path's REST operations under it. AddEndpoints rebuilds the node from
 * scratch, first clearing both the children and the path map.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.ServerManager
{
    public class TreeNodeDeployedApisRoot : ApiRootNodeBase
    {
        const string STR_DEPLOYMENTS = "Rest APIs";

        /// <summary>
        /// Path-to-node map: two details with the same full path, even from different configs,
        /// share one child node.
        /// </summary>
        Dictionary<string, TreeNodeEndpoint> EndpointPaths = new Dictionary<string, TreeNodeEndpoint>();
        public TreeNodeDeployedApisRoot() : base(STR_DEPLOYMENTS)
        {
   
        }

        public void AddEndpoints(IEnumerable<DeploymentConfigRestApi> configs)
        {
            
            // Clearing here makes each call replace, not extend, the earlier listing.
            Nodes.Clear();

            EndpointPaths.Clear();

            configs.ForEach(c =>
            {
                CreatePathNode(c);
            });
        }

        void CreatePathNode(DeploymentConfigRestApi config)
        {
            foreach(var detail in config.EndpointDetails)
            {
                // Endpoint operation list is per path. This path already exists
                if (EndpointPaths.ContainsKey(detail.GetFullPath()))
                {
                    EndpointPaths[detail.GetFullPath()].AddRestOperationNode(detail);
                }
                // and a endpoint node with its operation shoud be added to tree
                else
                {
                    var tn = new TreeNodeEndpoint(detail.GetFullPath());
                    
                    tn.AddRestOperationNode(detail);
                    Nodes.Add(tn);
                    EndpointPaths.Add(detail.ApiPath.GetFullPath(), tn);
                }
            }
        }
    }
}
