/*
 * Abstract root of the catalog browser views. Subclasses decide how artifacts are grouped into
 * child nodes, while every view gets the same root image from this constructor.
 */
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public abstract class TreeNodeResourceCatalogView : TreeViewNode
    {
        public abstract void BuildTree(IEnumerable<ResourceCatalogArtifact> artifacts);
        protected abstract void BuildTree(ResourceCatalogArtifact artifact);

        public TreeNodeResourceCatalogView(string nodeText)
            : base(nodeText)
        {
            ImageKey = "ResourceCatalogRootNode";
        }
    }
}
