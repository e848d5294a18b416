/*
 * Groups resource catalog artifacts under one child node per project catalog. The node is created
 * the first time a catalog id is seen and reused for later artifacts, and each catalog node then
 * lays out its artifacts by relative path.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.ServerManager
{
    public class TreeNodeProjectCatalogView : TreeNodeResourceCatalogView
    {
	/// <summary>
	/// Holds the ids of catalogs that already have a node. If an id is present here but no matching
	/// node is in Items, the artifact is skipped.
	/// </summary>
	private Dictionary<Guid, ProjectCatalog> _projectCatalogs = new Dictionary<Guid, ProjectCatalog>();
	
	public TreeNodeProjectCatalogView()
	    : base(EnumProcessor.GetDescription(DeploymentBrowserView.ProjectCatalog))
	{ }

	public override void BuildTree(IEnumerable<ResourceCatalogArtifact> artifacts)
	{
	    artifacts.ForEach(BuildTree);
	}

	protected override void BuildTree(ResourceCatalogArtifact artifact)
	{
	    if (_projectCatalogs.ContainsKey(artifact.ProjectCatalogId))
	    {
		var projectCatalogNode = Items.OfType<TreeNodeProjectCatalog>()
		    .FirstOrDefault(node => node.ProjectCatalog.Id == artifact.ProjectCatalogId);
		
		projectCatalogNode?.BuildTree(artifact);
	    }
	    else
	    {
		_projectCatalogs.Add(artifact.ProjectCatalogId, artifact.ProjectCatalog);
		var newProjectCatalogNode = new TreeNodeProjectCatalog(artifact.ProjectCatalog);
		Items.Add(newProjectCatalogNode);
		
		newProjectCatalogNode.BuildTree(artifact);
	    }
	}
    }
}
