/*
 * Wraps the resource catalog with per-user authorization. Most of the overloads that take a
 * username fetch or name the artifact and ask the firewall handler whether the user may access it.
 * Based on the answer, they either filter the results or throw an access-denied exception before
 * delegating to the base catalog. Construction also starts a background health check of the
 * catalog against the project deployment. The constructor returns before that check ends, and a
 * failure is recorded in ErrorInfo rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Server.RestApiModels;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Server;
using Selmerel.Persistence;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer.Server;

public class ServerComponentResourceCatalogFirewall : ServerComponentResourceCatalog, IServerComponentResourceCatalog
{
    private readonly ResourceCatalogFirewallHandler _firewallHandler;

    public ServerComponentResourceCatalogFirewall(
        IServerComponentHost host,
        IAuthorizationServer auth,
        ServerComponentProjectDeployment component,
        IServerComponentDbItemCache serverComponentDbItemCache)
        : base(host, serverComponentDbItemCache)
    {
        _firewallHandler = new ResourceCatalogFirewallHandler(host, auth);
        // The health check runs on a thread-pool task, so ErrorInfo does not reflect its result
        // until the task finishes. A failed check or an exception sets ErrorInfo at that point.
        Task.Run(() => VerifyCatalogHealth(component));
    }

    protected override bool ShouldPulse => false;

    private void VerifyCatalogHealth(ServerComponentProjectDeployment projectDeployment)
    {
        try
        {
            var verifier = new CatalogHealthVerifier(Host, projectDeployment, this);
            if (!verifier.IsHealthy(out var errorInfo))
            {
                ErrorInfo = errorInfo;
            }
        }
        catch (Exception e)
        {
            ErrorInfo = new ErrorInfo(e);
        }
    }

    /// <summary>
    /// Filters the base list in memory one artifact at a time, so artifacts the user may not see
    /// are dropped silently rather than causing an exception. By default only active artifacts are
    /// considered.
    /// </summary>
    public List<ResourceCatalogArtifact> GetAllArtifacts(string username, bool getActiveOnly = true)
    {
        return GetAllArtifacts(getActiveOnly)
            .Where(artifact => _firewallHandler.IsUserAuthorizedForGivenArtifact(username, artifact)).ToList();
    }
    
    public List<ResourceCatalogArtifact> GetAllArtifacts() => GetAllArtifacts(true);

    public List<ResourceCatalogArtifactWithGlossary> SearchArtifacts(CatalogArtifactWebFilter catalogArtifactWebFilter, string username)
    {
        return SearchArtifacts(catalogArtifactWebFilter).ToList();
    }

    public int GetTotalCountForFilter(CatalogArtifactWebFilter catalogArtifactWebFilter, string username)
    {
        return GetTotalCountForFilter(catalogArtifactWebFilter);
    }

    public ResourceCatalogArtifact GetArtifactById(string username, long id)
    {
        var result = GetArtifactById(id);
        if (!IsUserAuthorizedForArtifact(username, result))
        {
            // Unlike the list methods, single-artifact lookups throw when the handler refuses the
            // user, with the id converted to text in the exception.
            throw new ResourceCatalogArtifactAccessDeniedException(id.ToString(), username);
        }

        return result;
    }

    public List<ResourceCatalogArtifact> GetArtifactsByDeploymentId(string username, long id)
    {
        return GetArtifactsByDeploymentId(id)
            .Where(artifact => _firewallHandler.IsUserAuthorizedForGivenArtifact(username, artifact)).ToList();
    }

    public ResourceCatalogArtifact GetArtifactByPath(string username, string path)
    {
        var result = GetArtifactByPath(path);
        if (!IsUserAuthorizedForArtifact(username, result))
        {
            // The denial reports the artifact's stored ArtifactPath rather than the path argument.
            throw new ResourceCatalogArtifactAccessDeniedException(result.ArtifactPath, username);
        }

        return result;
    }

    /// <summary>
    /// The artifact object is fetched first for the authorization check, and the XML is read by a
    /// second lookup on the same path only after the user is allowed.
    /// </summary>
    public string GetArtifactXmlByPath(string username, string path)
    {
        var result = GetArtifactByPath(path);
        if (!IsUserAuthorizedForArtifact(username, result))
        {
            throw new ResourceCatalogArtifactAccessDeniedException(result.ArtifactPath, username);
        }

        return GetArtifactXmlByPath(path);
    }

    private bool IsUserAuthorizedForArtifact(string username, ResourceCatalogArtifact artifact)
    {
        return _firewallHandler.IsUserAuthorizedForGivenArtifact(username, artifact);
    }
    
    /// <summary>
    /// Builds a filter limited to one artifact type, runs it through the search overload that takes
    /// the user name, and returns the matches as an array.
    /// </summary>
    public ResourceCatalogArtifactWithGlossary[] GetArtifactsByType(string userName, CatalogArtifactType artifactType)
    {
        var artifact = new CatalogArtifactWebFilter
        {
            ArtifactTypes = new[] {artifactType}
        };
        return SearchArtifacts(artifact,userName).ToArray();
    }

    public int DeleteArtifactByPath(string username, string path)
    {
        // Write operations check by path through the handler's path-based overload instead of
        // loading the artifact, and the check happens before anything is deleted or updated.
        var isAuthorized = _firewallHandler.IsUserAuthorizedForArtifact(username, path);
        if (!isAuthorized)
        {
            throw new ResourceCatalogArtifactAccessDeniedException(path, username);
        }

        return DeleteArtifactByPath(path);
    }
    
    public long UpdateArtifact(string username, ResourceCatalogArtifactUpdateModel model)
    {
        var isAuthorized = _firewallHandler.IsUserAuthorizedForArtifact(username, model.ArtifactPath);
        if (!isAuthorized)
        {
            throw new ResourceCatalogArtifactAccessDeniedException(model.ArtifactPath, username);
        }

        return UpdateArtifact(model);
    }
    
    public long UpdateArtifactTitle(string username, ResourceCatalogArtifactUpdateTitleModel model)
    {
        var isAuthorized = _firewallHandler.IsUserAuthorizedForArtifact(username, model.ArtifactPath);
        if (!isAuthorized)
        {
            throw new ResourceCatalogArtifactAccessDeniedException(model.ArtifactPath, username);
        }

        return UpdateArtifactTitle(model);
    }

    public ProfileStatusDTO GetArtifactProfileStatus(string username, long id)
    {
        // Profile operations load the artifact by id, then authorize on its ArtifactPath, so the
        // denial reports the id the caller passed.
        var artifact = GetArtifactById(id);
        var isAuthorized = _firewallHandler.IsUserAuthorizedForArtifact(username, artifact.ArtifactPath);
        if (!isAuthorized)
        {
            throw new ResourceCatalogArtifactAccessDeniedException(id.ToString(), username);
        }

        return GetProfileStatus(artifact);
    }
    
    public string GenerateArtifactProfileAndQuality(string username, long id)
    {
        var artifact = GetArtifactById(id);
        var isAuthorized =_firewallHandler.IsUserAuthorizedForArtifact(username, artifact.ArtifactPath);
        if (!isAuthorized)
        {
            throw new ResourceCatalogArtifactAccessDeniedException(id.ToString(), username);
        }

        return GenerateProfileAndQuality(artifact);
    }

    public DataProfileDTO GetArtifactProfile(string username, long id)
    {
        var artifact = GetArtifactById(id);
        var isAuthorized = _firewallHandler.IsUserAuthorizedForArtifact(username, artifact.ArtifactPath);
        if (!isAuthorized)
        {
            throw new ResourceCatalogArtifactAccessDeniedException(id.ToString(), username);
        }

        return GetProfile(artifact);
    }
    
    public JobInfo GetArtifactProfileAndQualityJob(string username, long id)
    {
        var artifact = GetArtifactById(id);
        var isAuthorized = _firewallHandler.IsUserAuthorizedForArtifact(username, artifact.ArtifactPath);
        if (!isAuthorized)
        {
            throw new ResourceCatalogArtifactAccessDeniedException(id.ToString(), username);
        }

        return GetProfileAndQualityJob(artifact);
    }

    public string[] GetDisplayMetaFields(long deploymentId)
    {
        // Passes the given id to the id lookup and returns that artifact's display layout fields.
        var artifact = GetArtifactById(deploymentId);
        return GetDisplayLayoutFields(artifact);
    }

    public IMetaObject GetMetaOfSharedAction(long artifactId)
    {
        // Like the method below, this resolves the artifact by id and delegates to the base to
        // read shared-action data from it.
        var artifact = GetArtifactById(artifactId);
        return GetSharedActionMeta(artifact);
    }

    public IFlowItemData GetItemDataOfSourceInSharedAction(long artifactId)
    {
        var artifact = GetArtifactById(artifactId);
        return GetSourceItemData(artifact);
    }
}
