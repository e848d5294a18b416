#nullable enable
using System;

namespace Selmerel.DataContracts.Base;

/// <summary>
/// Represents information about a cloud Git repository.
/// This class serves as a lightweight DTO to transfer repository information between components.
/// </summary>
[Serializable]
public class CloudGitRepositoryInfo
{
    /// <summary>
    /// Gets or sets the unique repository identifier
    /// </summary>
    public string? RepositoryId { get; set; }

    /// <summary>
    /// Gets or sets the repository name
    /// </summary>
    public string? RepositoryName { get; set; }

    /// <summary>
    /// Gets or sets the project identifier
    /// </summary>
    public string? ProjectId { get; set; }

    /// <summary>
    /// Gets or sets the project name
    /// </summary>
    public string? ProjectName { get; set; }

    /// <summary>
    /// Gets or sets the remote HTTPS URI for the repository
    /// </summary>
    public string? RemoteUrl { get; set; }

    /// <summary>
    /// Gets or sets the SSH URL for the repository
    /// </summary>
    public string? SshUrl { get; set; }

    /// <summary>
    /// Gets or sets the web URL for the repository
    /// </summary>
    public string? WebUrl { get; set; }


    /// <summary>
    /// Gets a string representation of the repository info
    /// </summary>
    /// <returns>A string description of the repository</returns>
    public override string ToString()
    {
        // Null names or ids print as empty text, so the result is never null.
        return $"Repository: {RepositoryName} (ID: {RepositoryId}), Project: {ProjectName} (ID: {ProjectId})";
    }
}
