/*
 * A leaf node for one resource catalog artifact. It shows the artifact's given name or its path as
 * text, its name as the tooltip, and an image picked from its artifact type.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.Localization;
using Selmerel.WindowsControls;
namespace Selmerel.ServerManager;

public class TreeNodeResourceCatalogArtifact : TreeNodeWithPopupMenu
{
    public readonly ResourceCatalogArtifact Artifact;

    /// <summary>
    /// Without a name, the node text is the artifact's ArtifactPath. Project catalog nodes pass
    /// artifact.Name, while the parent's default BuildTree passes no name, so that path shows the
    /// ArtifactPath.
    /// </summary>
    public TreeNodeResourceCatalogArtifact(ResourceCatalogArtifact artifact, string name = null)
            : base(name ?? artifact.ArtifactPath)
    {
        Artifact = artifact;
        ToolTip = Artifact.Name;
        // Set after Artifact is assigned, because the image is derived from Artifact.ArtifactType.
        ImageKey = GetNodeImageKey();
    }

    /// <summary>
    /// Gets the tree node type for the current node.
    /// </summary>
    protected override ApiDeploymentNodeType GetNodeType()
    {
        return ApiDeploymentNodeType.ResourceCatalog;
    }

    private string GetNodeImageKey()
    {
        // Some types share a key: both AiFlow_Deprecated and RagFlow map to "AiFlow". Any type not
        // listed, including values added later, falls back to the "Deployment" image.
        switch (Artifact.ArtifactType)
        {
            case CatalogArtifactType.RestShareConnection:
                return "SharedConnectionRest";
            case CatalogArtifactType.CloudShareConnection:
                return "SharedConnectionCloud";
            case CatalogArtifactType.DbShareConnection:
                return "SharedConnectionDatabase";
            case CatalogArtifactType.DatabaseSource:
                return "DatabaseSource";
            case CatalogArtifactType.Dataflow:
                return "Dataflow";
            case CatalogArtifactType.Subflow:
                return "Subflow";
            case CatalogArtifactType.Workflow:
                return "Workflow";
            case CatalogArtifactType.Datamodel:
                return "DataModel";
            case CatalogArtifactType.DatamodelEntity:
                return "DataModelEntity";
            case CatalogArtifactType.DelimitedSource:
                return "DelimitedSource";
            case CatalogArtifactType.ExcelSource:
                return "ExcelSource";
            case CatalogArtifactType.SharedAction:
                return "SharedAction";
            case CatalogArtifactType.PdfModel:
                return "newendpointIcon";
            case CatalogArtifactType.ReportModel:
                return "ReportModel";
            case CatalogArtifactType.AiFlow_Deprecated:
            case CatalogArtifactType.RagFlow:
                return "AiFlow";
            case CatalogArtifactType.SourceTemplate:
                return "Template";
            case CatalogArtifactType.TemplateAgent:
                return "PromptAgent";
            case CatalogArtifactType.AiToolFlow:
                return "AiToolFlow";
            default:
                return "Deployment";
        }
    }
}
