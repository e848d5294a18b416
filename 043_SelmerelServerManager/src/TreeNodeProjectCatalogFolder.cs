using Selmerel.Core;
using System;
using System.Linq;

namespace Selmerel.ServerManager;

/// <summary>
/// Represents a folder node within a project catalog that organizes artifacts
/// based on their RelativePath segments.
/// </summary>
public class TreeNodeProjectCatalogFolder : TreeNodeResourceCatalogArtifactParent
{
    /// <summary>
    /// The node text is the folder name, and sibling lookups compare against it ignoring case.
    /// </summary>
    public TreeNodeProjectCatalogFolder(string nodeText)
	: base(nodeText)
    { }

    /// <summary>
    /// This method is not used for folder nodes as they build their children based on remaining path segments.
    /// Use BuildTree(ResourceCatalogArtifact, string[]) instead.
    /// </summary>
    public override void BuildTree(ResourceCatalogArtifact artifact)
    {
	// A folder needs the remaining path segments to know where the artifact goes, so this overload
	// without them always throws.
	throw new NotSupportedException("Use BuildTree(ResourceCatalogArtifact artifact, string[] remainingPathSegments) instead");
    }
    
    /// <summary>
    /// Builds the tree structure for folder nodes based on remaining path segments.
    /// This method handles the recursive folder creation for project catalog artifacts.
    /// </summary>
    public void BuildTree(ResourceCatalogArtifact artifact, string[] remainingPathSegments)
    {
	// The catalog node always passes at least one segment, so this guard only fires when the
	// method is called directly.
	if (remainingPathSegments == null || remainingPathSegments.Length == 0)
	{
	    throw new ArgumentException("Remaining path segments cannot be null or empty");
	}

	// Leaf case: the last segment only marks the position, and the display label comes from
	// artifact.Name.
	if (remainingPathSegments.Length == 1)
	{
	    // Base case: This is the final segment (the artifact name/file)
	    // Add the artifact as a leaf node in this folder
	    Items.Add(new TreeNodeResourceCatalogArtifact(artifact, artifact.Name));
	}
	else
	{
	    // Recursive case: This is a subfolder segment
	    var folderName = remainingPathSegments[0];
	    // Each level of recursion removes one segment, so the depth equals the number of folder
	    // segments.
	    var remainingSegments = remainingPathSegments.Skip(1).ToArray();

	    // Find existing folder node or create new one
	    var folderNode = Items.OfType<TreeNodeProjectCatalogFolder>()
		.FirstOrDefault(node => string.Equals(node.Text, folderName, StringComparison.OrdinalIgnoreCase));

	    // Matching ignores case, the same rule as at catalog level, so folders that differ only in
	    // case merge into one node.
	    if (folderNode == null)
	    {
		folderNode = new TreeNodeProjectCatalogFolder(folderName);
		Items.Add(folderNode);
	    }

	    // Recursively build the tree for remaining segments
	    folderNode.BuildTree(artifact, remainingSegments);
	}
    }
}
