/*
 * Saves RestApiSet objects into the current project, each with its own shared connection, and
 * offers lookups over a saved set. For every set, AddApiSetsToProject first fills in missing
 * authentication info. It then writes a shared connection built from the set's base URL, timeout,
 * headers and security, stores that connection's file name on the set, and saves the set itself.
 * Last, it opens the connection file unless the caller says the connection already existed. The
 * remaining helpers find the path behind a tree node's operation and decide whether a set's shared
 * connection can be edited.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using RestSharp;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Selmerel.QueryEditor.Api_Browser
{
    internal class ApiBrowserApiSetHandler
    {
        private static void AddOrUpdateRestApi(RestApiSet apiSet)
        {
            JaldaLinContext.Client.ProjectController.AddUpdateRestApi(apiSet, true);
        }

        public static string SaveApiConnectionAsProjectSharedAction(RestApiSet apiSet)
        {
            var apiConnection = new RestApiConnectInfo
            {
                BaseUrl = apiSet.BaseUrl,
                Name = apiSet?.ApiSharedConnection ?? apiSet?.Title,
                Timeout = apiSet.Timeout,
                IsCustomApiSet = apiSet.IsCustomApiSet,
                Parameters = apiSet.Headers,
                AuthenticationInfo = ApiBrowserAuthHandler.GetAuthInfo(apiSet?.SecuritySchemes, apiSet?.AuthInfo),
                RestApiSecurities = apiSet?.SecuritySchemes
            };

            var sharedConnectionPath = JaldaLinContext.Client.ProjectController.AddUpdateRestApiSharedConnection(apiConnection, apiSet, false);
            return sharedConnectionPath;
        }

        private static string AddSharedConnection(RestApiSet apiSet)
        {
            string sharedConnectionPath = SaveApiConnectionAsProjectSharedAction(apiSet);
            // Only the bare file name is kept: a returned path ending in Orders.json leaves
            // ApiSharedConnection as Orders.
            apiSet.ApiSharedConnection = Path.GetFileNameWithoutExtension(sharedConnectionPath);
            return sharedConnectionPath;
        }

        public static void AddApiSetsToProject(List<RestApiSet> restApiSets, bool isExistingConnection)
        {
            foreach (var apiSet in restApiSets)
            {
                SetAuthInfoIfNull(apiSet);

                // Runs before AddOrUpdateRestApi so that the saved set already carries the name of
                // its shared connection.
                string sharedConnectionPath = AddSharedConnection(apiSet);

                AddOrUpdateRestApi(apiSet);

                RaiseNewConnectionIfDoesntExist(sharedConnectionPath, isExistingConnection);
            }
        }

        private static void SetAuthInfoIfNull(RestApiSet apiSet)
        {
            if (apiSet.AuthInfo != null) return;

            apiSet.AuthInfo = ApiBrowserAuthHandler.GetAuthInfo(apiSet.SecuritySchemes, apiSet.AuthInfo);
        }

        public static void RaiseNewConnection(string sharedPath)
        {
            JaldaLinContext.Client.ProjectController?.OpenFile(sharedPath);
        }

        public static void RaiseNewConnectionIfDoesntExist(string sharedPath, bool isExistingConnection)
        {
            if (isExistingConnection) return;
            RaiseNewConnection(sharedPath);
        }

        public static RestPath FindPathInApiSet(RestApiSet apiSet, TreeViewNode selectedNode)
        {
            string template = GetResourceOfCurrentNode(selectedNode);
            string Method = GetMethodOfCurrentNode(selectedNode);
            string name = (selectedNode.Tag as RestOperation)?.OperationId;

            // Pairs each path with each of its operations and returns the first path whose
            // operation matches the node's resource path, method and operation id. If the node's
            // Tag is not a RestOperation, all three keys are null, so only an operation whose
            // three values are all null can match.
            foreach (var item in apiSet.Paths.Cast<RestPath>().
                SelectMany(path => path.Operations.ToList(),
                    (path, item) => new { path, item }).
                Where(a => CheckResourceMethod(a.item, template, Method) && a.item.OperationId == name).
                Select(a => a.path))
            {
                return item;
            }

            return null;
        }

        private static bool CheckResourceMethod(RestOperation item, string template, string method)
        {
            return item.ResourcePath == template && method == item.Method;
        }

        private static string GetResourceOfCurrentNode(TreeViewNode selectedNode)
        {
            var resource = (selectedNode.Tag as RestOperation)?.ResourcePath;
            return resource;
        }

        private static string GetMethodOfCurrentNode(TreeViewNode selectedNode)
        {
            var method = (selectedNode.Tag as RestOperation)?.Method;
            return method;
        }

        internal static bool CanEdit(RestApiSet apiset)
        {
            if (!string.IsNullOrWhiteSpace(apiset.ApiSharedConnection))
            {
                // Editable only when the named shared connection is still found in the project; a
                // blank name or a missing project controller gives false.
                return JaldaLinContext.ProjectController?.GetApiSharedConnection(apiset.ApiSharedConnection) != null;
            }

            return false;
        }
    }
}
