/*
 * Holds one REST API definition: connection settings, authentication, shared headers, models and a
 * list of paths, each holding operations. AddNewOperation files an operation under an existing
 * matching path or adds the given path as new, using GetIndexOfPath to find the match and the
 * resource path plus method to spot duplicates.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts.Rest_Api;

namespace Selmerel.Core
{
    [Serializable]
    [DebuggerDisplay("{Title}")]
    public class RestApiSet
    {
        public string Title { get; set; }
        public string Fullpath { get; set; }

        public string Description { get; set; }
        public string BaseUrl { get; set; }
        public string ApiSharedConnection { get; set; }

        public int Timeout { get; set; } = 5000;

        public bool IsDirty { get; set; } = false;
        
        public List<RestApiSecurity> SecuritySchemes { get; set; }
        public OAuthTokenParam AuthInfo { get; set; }
        public bool IsCustomApiSet { get; set; }
        public RestParameterPropertiesList Headers { get; set; }
        public RestParameterPropertiesList SharedConnectionParams { get; set; }
        public List<MetaObject> Models { get; set; } = new List<MetaObject>();
        public NamedObjectList<RestPath> Paths { get; set; } = new NamedObjectList<RestPath>(false);

        /// <summary>
        /// With a matching path, an operation with the same resource path and method throws
        /// DublicateNodeException unless isUpdate is set, in which case it replaces the old one;
        /// any other operation is appended there. With no match the operation goes into restPath,
        /// and restPath itself is added to Paths.
        /// </summary>
        public void AddNewOperation(RestPath restPath, RestOperation operation, bool isUpdate = false)
        {
            var index = GetIndexOfPath(restPath);
            if (index > -1)
            {
                var isExist = CheckOperationExist(index, operation);
                if (isExist && !isUpdate)
                {
                    throw new DublicateNodeException();
                }
                if (isExist)
                {
                    UpdateOperation(index, operation);
                    return;
                }
                if (!isExist)
                {
                    AddtoCurrentPath(index, operation);
                    return;
                }
            }
            restPath.Operations.Add(operation);
            Paths.Add(restPath);
        }

        public void AddCurlRequest(CurlRequest request)
        {
            RestApiSetCurl.AddCurlRequest(request, this);
        }
        
        private void AddtoCurrentPath(int indexofpath, RestOperation operation)
        {
            this.Paths[indexofpath].Operations.Add(operation);
        }
        
        private void UpdateOperation(int indexofpath, RestOperation operation)
        {

            var indexofRestOperation = Paths[indexofpath].Operations.IndexOf(x => 
                x.ResourcePath.ArePathsIdentical(operation.ResourcePath) && x.Method == operation.Method);
            if (indexofRestOperation > -1)
            {
                Paths[indexofpath].Operations[indexofRestOperation] = operation;
            }
        }

        private bool CheckOperationExist(int indexofpath, RestOperation operation)
        {
            return Paths[indexofpath].Operations.Any(x => 
                x.ResourcePath.ArePathsIdentical(operation.ResourcePath) && x.Method == operation.Method);
        }

        /// <summary>
        /// Paths with CanCompare false are skipped, and a path matches on an identical name or URL
        /// template. Every path is visited, so with several matches the last one's index is
        /// returned; -1 means none.
        /// </summary>
        public int GetIndexOfPath(RestPath restPath)
        {
            RestPath existingRestPath = null;

            Paths.ForEach(rstPath =>
            {
                if (!rstPath.CanCompare)
                {
                    return;
                }
                
                if (rstPath.Name.ArePathsIdentical(restPath.Name) || rstPath.UrlTemplate.ArePathsIdentical(restPath.UrlTemplate))
                {
                    existingRestPath = rstPath;
                }
            });
            
            if (existingRestPath != null)
            {
                return Paths.IndexOf(existingRestPath);
            }

            return -1;
        }

        public void UpdateCapiFile()
        {
            JaldaLinContext.Client.ProjectController.AddUpdateRestApi(this, false);
        }
    }
}
