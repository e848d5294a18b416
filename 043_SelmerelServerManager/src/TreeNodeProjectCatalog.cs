using Selmerel.DataContracts.Server;
using Selmerel.DataContracts;
using Selmerel.Core;
using System;
using System.Linq;

namespace Selmerel.ServerManager;

/// <summary>
/// Represents a project catalog node in the server browser tree.
/// Handles the hierarchical display of artifacts based on their RelativePath.
/// </summary>
public class TreeNodeProjectCatalog : TreeNodeResourceCatalogArtifactParent
{
    /// <summary>
    /// Kept so that the project view can match later artifacts to this node by ProjectCatalog.Id.
    /// </summary>
    public readonly ProjectCatalog ProjectCatalog;
	
    public TreeNodeProjectCatalog(ProjectCatalog projectCatalog)
        : base(FilePath.GetFileName(projectCatalog.Name))
    {
	ProjectCatalog = projectCatalog;
        ImageKey = "TreeNodeProjectCatalog";
    }

    /// <summary>
    /// Gets the type of this node.
    /// </summary>
    protected override ApiDeploymentNodeType GetNodeType()
    {
        return ApiDeploymentNodeType.ProjectCatalog;
    }

    /// <summary>
    /// Builds the tree structure for a resource catalog artifact based on its RelativePath.
    /// </summary>
    /// <param name="artifact">The artifact to add to the tree</param>
    public override void BuildTree(ResourceCatalogArtifact artifact)
    {
	// A null FilePath, a null path or a whitespace-only path is rejected before parsing begins.
	if (string.IsNullOrWhiteSpace(artifact.FilePath?.RelativePath))
	{
	    throw new InvalidOperationException("Artifact RelativePath cannot be null or empty");
	}

	// Parse the relative path into segments
	// Example: "FlowA/Folder2/Folder3/subflow2.flo" -> ["FlowA", "Folder2", "Folder3", "subflow2.flo"]
	var pathSegments = ParseRelativePath(artifact.FilePath.RelativePath);
	// This covers paths made only of separators, such as "//" or "\\", because every segment is
	// removed as empty.
	if (pathSegments.Length == 0)
	{
	    throw new InvalidOperationException("Invalid RelativePath format");
	}

	// Build the tree structure recursively
	BuildTreeWithPathSegments(artifact, pathSegments);
    }

    /// <summary>
    /// Builds tree structure using path segments.
    /// </summary>
    private void BuildTreeWithPathSegments(ResourceCatalogArtifact artifact, string[] pathSegments)
    {
	// A path with only one segment puts the artifact directly under the catalog with no folders.
	// The leaf is labelled with artifact.Name, not with the last path segment.
	if (pathSegments.Length == 1)
	{
	    // Base case: This is the final segment (the artifact name/file)
	    // Add the artifact as a leaf node in this folder
	    Items.Add(new TreeNodeResourceCatalogArtifact(artifact, artifact.Name));
	}
	else
	{
	    // Recursive case: This is a folder segment
	    var folderName = pathSegments[0];
	    // For example, ["FlowA","Folder2","x.flo"] gives folder "FlowA" and passes
	    // ["Folder2","x.flo"] on.
	    var remainingSegments = pathSegments.Skip(1).ToArray();

	    // Find existing folder node or create new one
	    var folderNode = Items.OfType<TreeNodeProjectCatalogFolder>()
		.FirstOrDefault(node => string.Equals(node.Text, folderName, StringComparison.OrdinalIgnoreCase));

	    // Folder names are matched ignoring case, so "FlowA" and "flowa" share one node, and the
	    // node keeps the casing seen first.
	    if (folderNode == null)
	    {
		folderNode = new TreeNodeProjectCatalogFolder(folderName);
		Items.Add(folderNode);
	    }

	    // Recursively delegate remaining path construction to the folder node
	    folderNode.BuildTree(artifact, remainingSegments);
	}
    }

    /// <summary>
    /// Parses the relative path string into individual segments.
    /// Handles both forward and backward slashes.
    /// </summary>
    /// <param name="relativePath">The relative path to parse</param>
    /// <returns>Array of path segments</returns>
    private string[] ParseRelativePath(string relativePath)
    {
	// Normalize path separators and split
        return relativePath.Replace('\\', '/')
			   .Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
    }
}
