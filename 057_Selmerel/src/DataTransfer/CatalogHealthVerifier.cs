using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer;

/// <summary>
/// Verifies the health of catalogs to ensure they are correctly linked with deployments.
/// </summary>
class CatalogHealthVerifier
{
    /// <summary>
    /// Not used by the checks below. Deployments are read straight from the database instead.
    /// </summary>
    private readonly ServerComponentProjectDeployment _ProjectDeployment;
    private readonly ServerComponentResourceCatalog _ComponentResourceCatalog;
    private readonly IServerComponentHost _Host;

    /// <summary>
    /// Initializes a new instance of the <see cref="CatalogHealthVerifier"/> class.
    /// </summary>
    /// <param name="host">The host providing the server component context.</param>
    /// <param name="projectDeployment">The project deployment component for verifying deployments.</param>
    /// <param name="componentResourceCatalog">The resource catalog component to check artifacts.</param>
    public CatalogHealthVerifier(IServerComponentHost host, 
        ServerComponentProjectDeployment projectDeployment,
        ServerComponentResourceCatalog componentResourceCatalog)
    {
        _ComponentResourceCatalog = componentResourceCatalog;
        _Host = host;
        _ProjectDeployment = projectDeployment;
    }

    /// <summary>
    /// Checks whether all catalog artifacts are linked to valid deployments.
    /// </summary>
    /// <param name="errorInfo">Outputs detailed error information if the verification fails.</param>
    /// <returns>True if all artifacts are healthy; otherwise, false.</returns>
    public bool IsHealthy(out ErrorInfo errorInfo)
    {
        // Initialize error information and error list
        errorInfo = new ErrorInfo();
        var errorList = new List<string>();

        // Fetch all deployments and catalog artifacts
        var deployments = FetchDeployments();
        var artifacts = _ComponentResourceCatalog.GetAllArtifacts();

        // Validate each artifact for a matching deployment
        artifacts.ForEach(obj =>
        {
            // Also true when there are no deployments at all, so then every artifact is reported.
            if (deployments.All(d => d.Id != obj.DeploymentId))
            {
                errorList.Add(string.Format(Localizable.Strings.DeploymentForCatalogArtifactNotFound, obj.ArtifactPath,
                    obj.DeploymentId));
            }
        });

        // Check if any errors were found
        if (!errorList.Any())
        {
            return true;
        }

        // Build detailed error information
        errorInfo.Message = Localizable.Strings.DeploymentsMissingForCatalogArtifacts;
        // Each message names one artifact path and the deployment id it expected.
        errorInfo.AdditionalData = errorList.ToDelimitedPath();

        return false;
    }

    /// <summary>
    /// Fetches all deployments from the database using the actual deployment persister.
    /// </summary>
    /// <returns>A collection of all deployments in the system.</returns>
    private IEnumerable<Deployment> FetchDeployments()
    {
        // Use the actual deployment persister to fetch all deployments
        var deploymentPersister = new DeploymentPersister(_Host);
        // The connection is disposed on return, so FetchAll must fully load its results before
        // that.
        using var connection = _Host.DbInfo.CreateAndOpenConnection();
        return deploymentPersister.FetchAll(connection, null);
    }
}
