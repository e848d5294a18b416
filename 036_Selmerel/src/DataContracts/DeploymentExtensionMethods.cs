/*
 * Extension helpers for endpoint details: a completeness test, conversion to the display form, a
 * way to append a new endpoint to a list, and a comparison of deployment archive paths.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;

namespace Selmerel.DataContracts
{
    public static class DeploymentExtensionMethods
    {
        public static bool IsSafe(this EndpointDetails detail)
        {
            // True only when both Resource and Method are non-empty. DeploymentConfigRestApi skips
            // endpoints that fail this test.
            return !string.IsNullOrEmpty(detail.Resource) &&
                   !string.IsNullOrEmpty(detail.Method);
        }

        public static EndpointDetailsDisplayObject ToEndpointDetailsDisplayObject(this EndpointDetails detail, string prefix)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException when Method names no
            // RestMethod value, unlike the case-insensitive RestMethod property on
            // EndpointDetails. Parameters, FlowPath and PlotDetails are passed by reference, not
            // copied.
            return new EndpointDetailsDisplayObject
            {
                Resource = RestApiHelper.JoinPath(false, prefix, detail.ResourcePrefix, detail.Resource),
                RestMethod = (RestMethod)Enum.Parse(typeof(RestMethod), detail.Method),
                Description = detail.Description,
                Parameters = detail.Parameters,
                FlowPath = detail.FlowPath,
                PlotDetails = detail.PlotDetails,
                IsActive = detail.IsActive,
                DeploymentId = detail.DeploymentId,
                TraceSessionId = detail.TraceSessionId,
                RequestType = detail.RequestType,
                RequiresNoAuth = detail.RequriesNoAuth
            };
        }

        public static void AddEndpoint(this List<EndpointDetails> details, string flowPath, RequestProcessingType type, RestMethod method, string resource)
        {
            // Appends without checking for an existing path. Method is stored as the method's
            // description text.
            details.Add(
                new EndpointDetails
                {
                    RequestType = type,
                    FlowPath = new FilePath
                    {
                        Path = flowPath,
                        RelativePath = FilePath.GetRelativePath(flowPath, JaldaLinContext.ProjectController?.CurrentProjectPath)
                    },
                    Method = method.GetDescription(),
                    Resource = resource
                });
        }

        public static bool ArchiveIsSame(this Deployment deployment, Deployment changedDeployment)
        {
            // Plain string equality: it is case-sensitive, and two null paths count as equal.
            return deployment.UserArchiveFilePath == changedDeployment.UserArchiveFilePath;
        }
    }
}
