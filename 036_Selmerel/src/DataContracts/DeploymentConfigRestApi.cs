/*
 * REST API deployment configuration: a list of endpoints, each tied to a flow file path, plus a
 * route prefix and an error handler name. Endpoints are added, checked and removed by path.
 * CreateDisplayObject turns the complete endpoints into display entries with joined resource
 * paths. VerificationModified relays verification results to subscribers of
 * VerificationStatusChanged.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.DataContracts
{
    public class DeploymentConfigRestApi : DeploymentConfigBase
    {
        public List<EndpointDetails> EndpointDetails { get; set; } = new List<EndpointDetails>();

        public string ErrorHandlerName { get; set; } = Selmerel.Localization.Localizable.Strings.DefaultRestErrorHandler;

        public override DeploymentConfigType ConfigType => DeploymentConfigType.RestAPI;

        public delegate void VerificationChanged(string filePath, DepVerificationStatus status);

        public event VerificationChanged VerificationStatusChanged;

        public string Prefix { get; set; } = string.Empty;

        public void VerificationModified(string filePath, DepVerificationStatus status)
        {
            // Does nothing when no handler is subscribed.
            VerificationStatusChanged?.Invoke(filePath, status);
        }

        public override DeploymentConfigDisplayObjectBase CreateDisplayObject()
        {
            var displayObj = new DeploymentConfigRestApiDisplayObject { DeploymentId = DeploymentId, Name = Name, prefix = Prefix };

            // Endpoints that fail IsSafe, because they lack a Resource or a Method, are left out.
            // Each kept endpoint gets its resource joined from the configuration prefix,
            // ResourcePrefix and Resource.
            this.EndpointDetails.ForEach(detail =>
            {
                if (!detail.IsSafe())
                {
                    return;
                }

                // Prefix can be set to null, so it falls back to an empty string here.
                string controllerPrefix = Prefix ?? string.Empty;
                displayObj.EndpointDetails.Add(detail.ToEndpointDetailsDisplayObject(controllerPrefix));
            });

            return displayObj;
        }

        public bool AddEndpointWithApiPath(string flowPath)
        {
            if (EndpointExists(flowPath))
            {
                return false;
            }

            AddEndpoint(flowPath);
            return true;
        }

        public bool EndpointExists(string flowPath)
        {
            // An entry with a null FlowPath compares as null, so it matches only a null flowPath.
            return EndpointDetails.Any(e => e.FlowPath?.Path == flowPath);
        }

        public void AddEndpoint(string flowPath)
        {
            // Adds without a duplicate check; AddEndpointWithApiPath is the checked way in.
            EndpointDetails.Add(new EndpointDetails
            {
                FlowPath = new FilePath
                {
                    Path = flowPath,
                    RelativePath = FilePath.GetRelativePath(flowPath, JaldaLinContext.ProjectController?.CurrentProjectPath),
                },
            });
        }

        public void AddEndpoint(FilePath flowPath, string method, string resource)
        {
            // Silently ignores a path that is already present. flowPath itself must not be null.
            if (EndpointDetails.Any(e => e.FlowPath?.Path == flowPath.Path))
            {
                return;
            }

            EndpointDetails.Add(new EndpointDetails
            {
                FlowPath = flowPath,
                Method = method,
                Resource = resource
            });
        }

        public void RemoveEndPoint(string flowPath)
        {
            this.EndpointDetails.RemoveAll(e => e.FlowPath?.Path == flowPath);
        }
    }
}
