/*
 * Gives each tenant its own deployment and staging directories under the shared server directory,
 * and points the tenant's cluster settings at them; it can also remove the tenant's whole
 * directory. Setup first resolves the tenant's host into the Server field. It then creates the
 * tenant folder and its two subfolders, and saves a cloned settings object with the new paths. The
 * private steps therefore depend on that field being set first.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ApiFramework.Services;

public class TenantClusterSettingHandler
{
    /// <summary>
    /// Set only by SetDeploymentAndStagingPathsForTenant and read by SaveClusterSetting, so the
    /// private helpers must not run before it.
    /// </summary>
    private IServerComponentHost Server;

    public void SetDeploymentAndStagingPathsForTenant(TenantInfo tenantInfo)
    {
        if (tenantInfo == null) return;
        Server = JaldaLinContext.TenantManager.GetServer(tenantInfo.Name);

        var tenantNameDir = GetTenantNameDirectory(tenantInfo.Name);
        CreateDirectoriesAndSaveClusterSettings(tenantNameDir);
    }

    private void CreateDirectoriesAndSaveClusterSettings(string tenantNameDir)
    {
        ValidateAndCreateDirectory(tenantNameDir);
        var tenantDeploymentDir = GetTenantSubDirectory(tenantNameDir, Strings.Deployment);
        var tenantStagingDir = GetTenantSubDirectory(tenantNameDir, Strings.Staging);
        ValidateAndCreateDirectory(tenantDeploymentDir);
        ValidateAndCreateDirectory(tenantStagingDir);
        SaveClusterSetting(tenantStagingDir, tenantDeploymentDir);
    }

    private void SaveClusterSetting(string tenantStagingDir, string tenantDeploymentDir)
    {
        var clonedClusterSettings = Server.ClusterSettings.CloneWithXmlSerialization();
        clonedClusterSettings.DeploymentDirectory = new FilePath(tenantDeploymentDir);
        clonedClusterSettings.StagingDirectory = new FilePath(tenantStagingDir);
        // The two directory paths are set on the object returned by CloneWithXmlSerialization, not
        // on Server.ClusterSettings itself, and that object is what gets saved.
        Server.Admin.SaveClusterSettingsEventLess(clonedClusterSettings, new UserInfo(true));
    }

    public void DeleteDeploymentAndStagingPathsForTenant(TenantInfo tenantInfo)
    {
        if (tenantInfo == null)
            return;
        FilePath.DeleteDirectory(
            FilePath.Combine(new FilePath(Core.Multitenancy.MultiTenancyConstants.ServerDirectory).UncPath,
                tenantInfo.Name), true);
    }

    
    /// <summary>
    /// A directory that already exists, or a path that Common.IsFilePathValid rejects, is skipped
    /// silently without error.
    /// </summary>
    private void ValidateAndCreateDirectory(string directory)
    {
        if (!FilePath.DirectoryExists(directory) && Common.IsFilePathValid(directory))
            FilePath.CreateDirectory(directory);
    }

    private string GetTenantNameDirectory(string tenantName)
    {
        return FilePath.Combine(new FilePath(Core.Multitenancy.MultiTenancyConstants.ServerDirectory).UncPath, tenantName);
    }

    private string GetTenantSubDirectory(string tenantDirectory, string subDirectoryName)
    {
        return FilePath.Combine(tenantDirectory, subDirectoryName);
    }
}
