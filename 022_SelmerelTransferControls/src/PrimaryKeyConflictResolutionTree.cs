/*
 * Builds a tree of profiled entities, each with its attributes as children, and marks every entity
 * with an icon showing whether its primary key is identified, in conflict or not identified.
 * BuildNodes clears the tree and repopulates it from PrimaryKeyContext. FilterTree and SearchTree
 * then remove the top-level entity nodes that don't match, and IsFilterApplied records whether
 * anything was removed so that the next filter or search first rebuilds from the full set. The
 * constructor builds the image list once, keyed by data type, key state and flow task name. Tree
 * state can be saved and reloaded through the base class helpers.
 */
using System;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class PrimaryKeyConflictResolutionTree : TreeViewWPF
{
    public PrimaryKeyConflictResolutionTree()
    {
        SetImages();
    }

    /// <summary>
    /// Source of the entities; PopulateTree adds nothing while this is null.
    /// </summary>
    public DataModelProfilerPrimaryKeysContext PrimaryKeyContext { get; set; }
    /// <summary>
    /// Set by RemoveNodes; true when the last filter or search removed at least one node.
    /// </summary>
    public bool IsFilterApplied { get; set; }
    public string FilterKeyword { get; set; }

    /// <summary>
    /// Any earlier filter result is discarded here, but IsFilterApplied is not reset.
    /// </summary>
    public void BuildNodes()
    {
        ClearTree();
        PopulateTree();
    }
    private void SetImages()
    {
        ImageList = CreateImageList();
    }
    private ImageListWPF CreateImageList()
    {
        var imageList = new ImageListWPF();
        imageList.Images.Add("DataModel", IconManager.GetImage("DataModel"));
        imageList.Images.Add("General", IconManager.GetImage("DataModelGeneral"));

        // Every DataType value gets an image under its own name. Document, Missing and None use
        // icons named after the value; the others add the "DataType" prefix, so String becomes
        // "DataTypeString". ProfileAttributeNode looks up its ImageKey among these keys.
        foreach (var dataType in Enum.GetValues(typeof(DataType)).Cast<DataType>())
        {
            if (dataType is DataType.Document or DataType.Missing or DataType.None)
            {
                imageList.Images.Add(dataType.ToString(), IconManager.GetImage(dataType.ToString()));
                continue;
            }
            imageList.Images.Add(dataType.ToString(), IconManager.GetImage("DataType" + dataType.ToString()));
        }

        imageList.Images.Add("Entity", IconManager.GetImage("DataModelEntity"));
        imageList.Images.Add("PrimaryKey", IconManager.GetImage("PrimaryKey"));
        imageList.Images.Add("KeyConflicts", IconManager.GetImage("KeyConflicts"));
        imageList.Images.Add("KeyIdentified", IconManager.GetImage("KeyIdentified"));
        imageList.Images.Add("KeyNotIdentified", IconManager.GetImage("KeyNotIdentified"));

        // Adds one image per flow task template for a data model document, each keyed by the
        // task's name.
        var flowActionTemplates = FlowTemplateLoader.Instance.GetTasks(new DataModelDocument());

        foreach (var item in flowActionTemplates)
        {
            imageList.Images.Add(item.Name, item.Image);
        }

        return imageList;
    }

    public void PopulateTree()
    {
        if (PrimaryKeyContext == null)
        {
            return;
        }

        foreach (ProfileEntity entity in PrimaryKeyContext.ProfileEntities)
        {
            // AddParentNode, the local function declared below, replaces the node's header with an
            // image-and-text block that shows the entity's key state.
            var entityNode = new ProfileEntityNode(entity);
            AddParentNode(entityNode);
            Items.Add(entityNode);

            entity.ProfileAttributes.ForEach(attribute => entityNode.Items.Add(new ProfileAttributeNode(attribute)));

            // Captures the current loop entity, so the key state is computed for the node being
            // added.
            void AddParentNode(ProfileEntityNode entityNode)
            {
                var primaryKeyConflictType = GetPrimaryKeyConflictType(entity);
                string imageKey = GetImageKeyFromPrimaryKeyConflictType(primaryKeyConflictType);
                // The left icon reflects the key state and the right icon is the
                // "DataModelGeneral" image.
                var imageTextWithRightIconBlock =
                    new ImageTextWithRightIconBlock(entityNode.Name, IconManager.GetImage(imageKey),
                        IconManager.GetImage("DataModelGeneral"));
                entityNode.Header = imageTextWithRightIconBlock;
            }
        }

        // Selects the first entity node, or null when the context has no entities.
        MarkNodeAsSelected(Nodes.Cast<ProfileEntityNode>().Select(x => x).FirstOrDefault());
    }

    public void MarkNodeAsSelected(TreeViewNode node)
    {
        SelectedNode = node;
    }

    public PrimaryKeyConflictType GetPrimaryKeyConflictType(ProfileEntity profileEntity)
    {
        var isPrimaryMarked = profileEntity.ProfileAttributes.Any(x => x.IsPrimaryMarked);
        // Order matters. The key counts as identified when there is exactly one candidate key, any
        // attribute is primary-marked, or selection is skipped. Otherwise zero candidates means
        // not identified, and the rest is a conflict. For example, three candidates with no marked
        // attribute and no skip gives PrimaryKeyConflict.
        if (profileEntity.CandidatePrimaryKeys.Count == 1 | isPrimaryMarked ||
            profileEntity.SkipPrimaryKeySelection)
        {
            return PrimaryKeyConflictType.PrimaryKeyIdentified;
        }

        if (profileEntity.CandidatePrimaryKeys.Count == 0 && !isPrimaryMarked)
        {
            return PrimaryKeyConflictType.PrimaryKeyNotIdentified;
        }

        return PrimaryKeyConflictType.PrimaryKeyConflict;
    }

    private string GetImageKeyFromPrimaryKeyConflictType(PrimaryKeyConflictType primaryKeyConflictType)
    {
        // Every state other than identified or conflict, All included, falls back to the
        // not-identified icon.
        return primaryKeyConflictType switch
        {
            PrimaryKeyConflictType.PrimaryKeyIdentified => "KeyIdentified",
            PrimaryKeyConflictType.PrimaryKeyConflict => "KeyConflicts",
            _ => "KeyNotIdentified"
        };
    }

    public void LoadExistingTreeState()
    {
        foreach (var node in Nodes)
        {
            LoadTreeState(node);
        }
    }

    public void SaveExistingTreeState()
    {
        // Earlier saved state is cleared first, so only the state of the current nodes is kept.
        ClearTreeState();

        foreach (var node in Nodes)
        {
            SaveTreeState(node, true);
        }
    }

    public void FilterTree(PrimaryKeyConflictType type)
    {
        // All shows every entity by rebuilding; IsFilterApplied keeps its previous value.
        if (type == PrimaryKeyConflictType.All)
        {
            BuildNodes();
            return;
        }

        // If an earlier filter removed nodes, the tree is rebuilt so the filter starts from every
        // entity.
        if (IsFilterApplied)
        {
            BuildNodes();
        }

        // Each top-level node's Tag entity is classified again and compared with the requested
        // state.
        var nodesToBeRemoved = FindNodesToBeRemoved(node => GetPrimaryKeyConflictType(node.Tag as ProfileEntity) != type);
        RemoveNodes(nodesToBeRemoved);
    }

    public void SearchTree(string keyword)
    {
        FilterKeyword = keyword;
        // Rebuilding starts the search from every entity, which also drops any conflict-state
        // filter still in effect.
        if (IsFilterApplied)
        {
            BuildNodes();
        }

        // Case-insensitive substring match against entity node text only, so attribute names are
        // not searched. Long entity names show truncated, so a keyword that falls after the 25th
        // character does not match.
        var nodesToBeRemoved = FindNodesToBeRemoved(node => !node.Text.ToLower().Contains(keyword.ToLower()));
        RemoveNodes(nodesToBeRemoved);
    }

    private TreeViewNode[] FindNodesToBeRemoved(Func<TreeViewNode, bool> predicate)
    {
        // ToArray takes a copy before RemoveNodes changes Items, so the collection is not modified
        // while it is being enumerated.
        return Nodes.Cast<TreeViewNode>().Where(predicate).ToArray();
    }

    private void RemoveNodes(TreeViewNode[] nodesToBeRemoved)
    {
        foreach (var node in nodesToBeRemoved)
        {
            Items.Remove(node);
        }

        // When nothing was removed the flag is cleared, so the next call does not rebuild
        // needlessly.
        IsFilterApplied = nodesToBeRemoved.Length != 0;
    }

    public void ClearTree()
    {
        Items.Clear();
    }
}
