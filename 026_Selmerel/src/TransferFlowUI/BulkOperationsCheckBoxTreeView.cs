/*
 * Shows the data model's entities in a WPF checkbox tree, limited to entities of the allowed
 * kinds, and loads each entity's element children only when the entity is first expanded. Setting
 * DataModel or IsEntityTab rebuilds the tree and refreshes the inherited _showCheckBoxes map,
 * which hides element checkboxes on the entity tab. A rebuild saves checked and expanded paths,
 * recreates the entity nodes with a placeholder child, then reapplies that state by path.
 * FilterTree prunes the tree in place by matching the start of each node's path, and an empty
 * search rebuilds it. BuildTreeFromPaths builds a tree that holds only the given paths and checks
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class BulkOperationsCheckBoxTreeView : TreeViewWithCustomCheckBox
    {
        private bool _isLoading;
        private bool _isEntityTab;
        private DataModelDocument _dataModel;

        /// <summary>
        /// Holds the last text passed to FilterTree, including an empty one.
        /// </summary>
        public string FilterKeyword { get; set; }
        /// <summary>
        /// True after a non-empty search has pruned the tree; reset to false when an empty search
        /// rebuilds it.
        /// </summary>
        public bool IsFilterApplied { get; set; }

        /// <summary>
        /// Selects entity-tab mode, where element nodes get no checkbox. The setter updates the
        /// checkbox map from the nodes present before it rebuilds the tree.
        /// </summary>
        public bool IsEntityTab
        {
            get => _isEntityTab;
            set
            {
                _isEntityTab = value;
                UpdateCheckBoxState();
                RefreshView();
            }
        }

        // Track which nodes need lazy loading
        private readonly Dictionary<EntityNode, FlowDocumentItemAction> _pendingNodes = new();

        /// <summary>
        /// The image list is created here so entity and element nodes can look up their icons by
        /// ImageKey from the first build on.
        /// </summary>
        public BulkOperationsCheckBoxTreeView()
        {
            // Images initialization
            SetImages();
        }

        public DataModelDocument DataModel
        {
            get => _dataModel;
            set
            {
                _dataModel = value;
                RefreshView();
                UpdateCheckBoxState();
            }
        }

        /// <summary>
        /// Marks every entity node as showing a checkbox, and marks element nodes as showing one
        /// only outside the entity tab. Entries are keyed by FullPath, so they still match nodes
        /// recreated later with the same path. Only element nodes that are already loaded get an
        /// entry, because unexpanded entities hold just the placeholder child.
        /// </summary>
        private void UpdateCheckBoxState()
        {
            if (DataModel == null)
            {
                return;
            }

            foreach (EntityNode entityNode in Nodes.Cast<EntityNode>())
            {
                // Show checkboxes for entity nodes
                _showCheckBoxes[entityNode.FullPath] = true;

                var elementNodes = entityNode.Nodes.OfType<ElementNode>();

                foreach (ElementNode elementNode in elementNodes)
                {
                    // Show checkboxes for element nodes only outside the entity tab
                    _showCheckBoxes[elementNode.FullPath] = !IsEntityTab;
                }
            }
        }

        private void SetImages()
        {
            ImageList = CreateImageList();
        }

        /// <summary>
        /// Does nothing until a DataModel is set.
        /// </summary>
        public override void RefreshView()
        {
            if (DataModel == null)
            {
                return;
            }

            // Use lazy loading for better performance
            BuildTreeLazy();
        }

        /// <summary>
        /// Node objects are recreated, so checked and expanded state is captured as paths and
        /// reapplied through FindNode and CheckNode. Checked paths come from every checked node,
        /// but expanded paths come only from root entity nodes.
        /// </summary>
        private void BuildTreeLazy()
        {
            // Save current state
            List<string> checkedItems = CheckedNodes.Select(node => node.FullPath).ToList();
            List<string> expandedItems = Nodes.Cast<TreeViewNode>()
                .Where(node => node.IsExpanded)
                .Select(node => node.FullPath)
                .ToList();

            Items.Clear();
            // Pending entries point at the old node objects, so they are dropped along with the
            // old items.
            _pendingNodes.Clear();

            // Only add entity nodes initially, not their children
            DataModel?.Entities.Where(IsAllowed).ForEach(AddLazyEntityNode);

            // Restore expanded state
            expandedItems.ForEach(ExpandNode);

            // Restore checked state
            checkedItems.ForEach(c => CheckNode(c, true));
        }

        /// <summary>
        /// The placeholder child lets the entity show as expandable before its elements are read,
        /// and the handler added at the end loads them on the first expansion.
        /// </summary>
        private void AddLazyEntityNode(FlowDocumentItemAction entity)
        {
            var entityNode = new EntityNode(DataModel, entity);
            AddCheckBoxToNode(entityNode);

            // Store the entity for later loading
            _pendingNodes[entityNode] = entity;

            // Add a placeholder child so the node shows as expandable
            entityNode.Items.Add(new TreeViewNode { Header = "Loading..." });

            Items.Add(entityNode);

            // Subscribe to expansion event
            entityNode.Expanded += EntityNode_Expanded;
        }

        /// <summary>
        /// Replaces the placeholder with element nodes. The elements are read inside Task.Run, and
        /// the nodes are built inside Dispatcher.Invoke because WPF items have to be created and
        /// changed on the UI thread.
        /// </summary>
        private async void EntityNode_Expanded(object sender, RoutedEventArgs e)
        {
            // Only one entity loads at a time. An expansion that arrives during another load is
            // ignored, so that node keeps its placeholder and stays pending.
            if (_isLoading) return;
            _isLoading = true;
            
            if (sender is not EntityNode entityNode || !_pendingNodes.ContainsKey(entityNode))
                return;

            try
            {
                entityNode.Items.Clear();
                entityNode.Items.Add(new TreeViewNode { Header = "Loading..." });

                var entity = _pendingNodes[entityNode];
                await Task.Run(() =>
                {
                    // An entity without outbound metadata yields an empty list, which leaves the
                    // expanded node with no children.
                    var elements = entity.OutboundMeta?.Elements.OfType<IMetaElementWithKey>().ToList()
                                   ?? new List<IMetaElementWithKey>();

                    Dispatcher.Invoke(() =>
                    {
                        entityNode.Items.Clear();
                        foreach (var element in elements)
                        {
                            var elementNode = new ElementNode(DataModel, entity, element);

                            if (!IsEntityTab)
                                AddCheckBoxToNode(elementNode);

                            entityNode.Items.Add(elementNode);
                        }
                    });
                });

                // Removing the entry and unsubscribing make the load run once per node, so later
                // collapses and expansions keep the loaded children.
                _pendingNodes.Remove(entityNode);
                entityNode.Expanded -= EntityNode_Expanded;
            }
            finally
            {
                _isLoading = false;
            }
        }


        /// <summary>
        /// Builds the icons that nodes look up by ImageKey: fixed model icons, one per DataType
        /// value, key icons, and one per flow task.
        /// </summary>
        private ImageListWPF CreateImageList()
        {
            var imgList = new ImageListWPF();

            imgList.Images.Add("DataModel", IconManager.GetImage("DataModel"));
            imgList.Images.Add("General", IconManager.GetImage("DataModelGeneral"));
            imgList.Images.Add("Fact", IconManager.GetImage("DataModelFact2"));
            imgList.Images.Add("Dimension", IconManager.GetImage("DataModelDimension"));
            imgList.Images.Add("Aggregate", IconManager.GetImage("DataModelAggregate"));
            imgList.Images.Add("DateDimension", IconManager.GetImage("DataModelDateDimension"));
            imgList.Images.Add("TimeDimension", IconManager.GetImage("DataModelTimeDimension"));

            foreach (DataType dataType in Enum.GetValues(typeof(DataType)).Cast<DataType>())
            {
                try
                {
                    // These three types use their own name as the icon name, and every other type
                    // uses the name with a "DataType" prefix. For either form the image is stored
                    // under the plain enum name.
                    if (dataType == DataType.Hierarchy || dataType == DataType.Array || dataType == DataType.Any)
                    {
                        imgList.Images.Add(dataType.ToString(), IconManager.GetImage(dataType.ToString()));
                    }
                    else
                    {
                        imgList.Images.Add(dataType.ToString(), IconManager.GetImage("DataType" + dataType));
                    }
                }
                catch (Exception)
                {
                    // If an icon lookup throws, the missing-icon image is stored under that key,
                    // so every DataType value still has an entry.
                    imgList.Images.Add(dataType.ToString(), IconManager.MissingIconImage);
                }
            }

            imgList.Images.Add("Entity", IconManager.GetImage("DataModelEntity"));
            imgList.Images.Add("SyncSettings", IconManager.GetImage("SyncSettings"));
            imgList.Images.Add("TransferNew16", IconManager.GetImage("TransferNew16"));
            imgList.Images.Add("Transformation", IconManager.GetImage("Rules16"));
            imgList.Images.Add("LoadSettings", IconManager.GetImage("ImportFromFixed16"));
            imgList.Images.Add("PrimaryKey", IconManager.GetImage("PrimaryKey"));
            imgList.Images.Add("ForeignKey", IconManager.GetImage("ForeignKey"));
            imgList.Images.Add("PrimaryAndForeignKey", IconManager.GetImage("PrimaryAndForeignKey"));
            imgList.Images.Add("Missing", IconManager.MissingIconImage);

            // Task icons are read from the tasks returned for a new empty DataModelDocument and
            // are keyed by the task's Name.
            var actions = FlowTemplateLoader.Instance.GetTasks(new DataModelDocument());
            foreach (var action in actions)
            {
                imgList.Images.Add(action.Name, action.Image);
            }

            return imgList;
        }

        private void BuildTree()
        {
            // Builds the tree with lazy loading
            BuildTreeLazy();
        }

        /// <summary>
        /// Accepts only actions whose ItemData is exactly DataModelItemDataEntityTable, so
        /// subclasses are rejected, and whose entity type is one of the six listed kinds. The
        /// second type test only binds itemData.
        /// </summary>
        private bool IsAllowed(FlowDocumentItemAction action)
        {
            if (action.ItemData is not DataModelItemDataEntityTable || action.ItemData.GetType() !=
                typeof(DataModelItemDataEntityTable))
            {
                return false;
            }

            if (action.ItemData is not DataModelItemDataEntityTable itemData)
            {
                return false;
            }

            var allowed = itemData.EntityType switch
            {
                DataModelEntityType.Dimension
                or DataModelEntityType.Fact
                or DataModelEntityType.Aggregate
                or DataModelEntityType.Hierarchy
                or DataModelEntityType.DateDimension
                or DataModelEntityType.TimeDimension => true,
                _ => false
            };

            return allowed;
        }

        private void ExpandNode(string obj)
        {
            FindNode(obj)?.Expand();
        }


        /// <summary>
        /// Adds an entity with all of its element children built at once, unlike the lazy path.
        /// BuildEntityTree uses it, and no pending entry or Expanded handler is added.
        /// </summary>
        private void AddEntityNode(FlowDocumentItemAction entity)
        {
            var entityNode = new EntityNode(DataModel, entity);

            AddCheckBoxToNode(entityNode);

            Items.Add(entityNode);

            // Only add element nodes if the entity has outbound metadata
            if (entity.OutboundMeta == null)
                return;

            foreach (IMetaElementWithKey el in entity.OutboundMeta.Elements.OfType<IMetaElementWithKey>())
            {
                var elementNode = new ElementNode(DataModel, entity, el);

                if (!IsEntityTab)
                    AddCheckBoxToNode(elementNode);

                entityNode.Items.Add(elementNode);
            }
        }

        /// <summary>
        /// Replaces the node's header with a panel that shows a checkbox captioned with the node's
        /// HeaderText next to the image for its ImageKey.
        /// </summary>
        private void AddCheckBoxToNode(BaseNode entityNode)
        {
            CheckBox checkBoxCaption = new CheckBox() { Content = entityNode.HeaderText, VerticalAlignment = VerticalAlignment.Center };

            SelmerelDynamicImage image = GetNodeImage(entityNode.ImageKey);

            StackPanel customHeaderStackPanel =
                new ImageControlBlock<CheckBox>(checkBoxCaption, image).PanelWithCheckboxImageText;

            entityNode.Header = customHeaderStackPanel;
        }


        /// <summary>
        /// Pruning works on the tree as it stands, so nodes removed by an earlier keyword stay
        /// removed until an empty search or ClearFilter rebuilds the tree.
        /// </summary>
        public void FilterTree(string searchText)
        {
            FilterKeyword = searchText;

            if (string.IsNullOrEmpty(searchText))
            {
                // Build tree here
                BuildTree();
                CollapseAll();
                IsFilterApplied = false;
                return;
            }

            // The walk trims children in place and returns the root nodes with no match anywhere
            // below them, and those roots are removed afterwards.
            List<TreeViewNode> filteredNode = FindNodeOnBaseTree(FilterKeyword);

            RemoveNodes(filteredNode.ToArray());

            ExpandAll();

            IsFilterApplied = true;
        }

        /// <summary>
        /// A root that does not match keeps only its matching descendants and is kept if any exist.
        /// A root that matches loses the children that do not match, and the same rule then applies
        /// to the children it keeps.
        /// </summary>
        private List<TreeViewNode> FindNodeOnBaseTree(string keyword)
        {
            var nodesWithoutMatch = new List<TreeViewNode>();

            foreach (TreeViewNode entity in Nodes)
            {
                if (!NodeContainsKeyword(entity, keyword))
                {
                    var matchingChildren = FindMatchingChildren(entity, keyword);
                    if (matchingChildren.Any())
                    {
                        entity.Items.Clear();
                        foreach (TreeViewNode child in matchingChildren)
                        {
                            entity.Items.Add(child);
                        }
                    }
                    else
                    {
                        nodesWithoutMatch.Add(entity);
                    }
                }
                else
                {
                    var nodesToRemove = FindNodesNotContainingKeyword(entity.Nodes.Cast<TreeViewNode>(), keyword);

                    foreach (TreeViewNode node in nodesToRemove)
                    {
                        entity.Items.Remove(node);
                    }
                }
            }

            return nodesWithoutMatch;
        }


        /// <summary>
        /// Returns the nodes that do not match so the caller can remove them from their parent.
        /// Each matching node is pruned the same way, one level further down.
        /// </summary>
        private List<TreeViewNode> FindNodesNotContainingKeyword(IEnumerable<TreeViewNode> nodes, string keyword)
        {
            var nodesWithoutMatch = new List<TreeViewNode>();

            foreach (var node in nodes)
            {
                if (!NodeContainsKeyword(node, keyword))
                {
                    nodesWithoutMatch.Add(node);
                }
                else
                {
                    var nodesToRemove = FindNodesNotContainingKeyword(node.Nodes.Cast<TreeViewNode>(), keyword);

                    foreach (TreeViewNode childNode in nodesToRemove)
                    {
                        node.Items.Remove(childNode);
                    }
                }
            }

            return nodesWithoutMatch;
        }


        /// <summary>
        /// Returns the children that match, together with any non-matching child that has matching
        /// descendants. Such a child is trimmed to hold only those descendants. For example, with
        /// keyword "x", a child "A" with grandchildren "x1" and "y1" is kept holding only "x1".
        /// </summary>
        private List<TreeViewNode> FindMatchingChildren(TreeViewNode parent, string keyword)
        {
            var filteredChildren = new List<TreeViewNode>();

            foreach (TreeViewNode child in parent.Nodes)
            {
                if (NodeContainsKeyword(child, keyword))
                {
                    filteredChildren.Add(child);
                }
                else
                {
                    // The matching grandchildren are collected into a list before the child's
                    // items are cleared, so clearing does not lose them.
                    var matchingGrandChildren = FindMatchingChildren(child, keyword);
                    if (matchingGrandChildren.Any())
                    {
                        child.Items.Clear();
                        foreach (TreeViewNode grandChild in matchingGrandChildren)
                        {
                            child.Items.Add(grandChild);
                        }
                        filteredChildren.Add(child);
                    }
                }
            }

            return filteredChildren;
        }

        /// <summary>
        /// This is a case-insensitive prefix test on the full path, not a substring search. A node
        /// whose FullPath is "Customer" matches "cus", and one whose path is "OrderCustomer" does
        /// not.
        /// </summary>
        private bool NodeContainsKeyword(TreeViewNode node, string keyword)
        {
            return node.FullPath.StartsWith(keyword, StringComparison.OrdinalIgnoreCase);
        }

        private void RemoveNodes(TreeViewNode[] nodesToRemove)
        {
            foreach (TreeViewNode node in nodesToRemove)
            {
                Items.Remove(node);
            }
        }

        /// <summary>
        /// On the entity tab, each path is matched against entity names and the whole entity is
        /// added. Otherwise each path names an entity and one element, and only the listed elements
        /// are added. Every path is then checked recursively and the whole tree is expanded.
        /// </summary>
        public void BuildTreeFromPaths(List<string> paths)
        {
            Items.Clear();

            if (IsEntityTab)
            {
                BuildEntityTree(paths);
            }
            else
            {
                BuildElementTree(paths);
            }

            paths.ForEach(CheckNodeRecursively);

            ExpandAll();
        }

        private void BuildEntityTree(List<string> paths)
        {
            if (DataModel == null)
            {
                return;
            }

            DataModel.Entities.Where(entity => paths.Contains(entity.Name)).ForEach(AddEntityNode);
        }

        private void BuildElementTree(List<string> paths)
        {
            var treeDictionary = BuildTreeDictionary(paths);
            PopulateTree(treeDictionary);
        }

        /// <summary>
        /// Groups element names under their entity, keeping the order of first appearance. For
        /// example, "Customer.Id", "Customer.Name" and "Order.Id" give Customer with Id and Name,
        /// and Order with Id. A path without a dot adds a null element name.
        /// </summary>
        private Dictionary<string, List<string>> BuildTreeDictionary(List<string> paths)
        {
            var treeDictionary = new Dictionary<string, List<string>>();

            foreach (var path in paths)
            {
                var (entityName, elementName) = SplitPath(path);

                if (!treeDictionary.ContainsKey(entityName))
                {
                    treeDictionary[entityName] = new List<string>();
                }

                treeDictionary[entityName].Add(elementName);
            }

            return treeDictionary;
        }

        private void PopulateTree(Dictionary<string, List<string>> treeDictionary)
        {
            foreach (var (entityName, elementNames) in treeDictionary)
            {
                var entityNode = GetOrCreateEntityNode(entityName);
                AddElementsToEntityNode(entityNode, elementNames);

                Items.Add(entityNode);
            }
        }

        /// <summary>
        /// First requires DataModel to contain an entity with this name and throws otherwise. A
        /// node already found by FindNode is reused instead of a new one.
        /// </summary>
        private TreeViewNode GetOrCreateEntityNode(string entityName)
        {
            var entity = DataModel.Entities.First(e => e.Name == entityName);
            return FindNode(entityName) ?? new EntityNode(DataModel, entity);
        }

        /// <summary>
        /// Nodes that are not EntityNode instances are left unchanged. Entity and element nodes
        /// both get checkbox headers here, whichever tab is active.
        /// </summary>
        private void AddElementsToEntityNode(TreeViewNode node, List<string> elements)
        {
            if (node is not EntityNode entityNode)
            {
                return;
            }

            AddCheckBoxToNode(entityNode);

            foreach (var elementName in elements)
            {
                var elementNode = GetOrCreateElementNode(entityNode, elementName);
                AddCheckBoxToNode(elementNode);
                entityNode.Items.Add(elementNode);
            }
        }

        /// <summary>
        /// Reuses an existing child with the same Name. Otherwise it creates one from the entity's
        /// outbound metadata, which must exist and contain an element with that name.
        /// </summary>
        private ElementNode GetOrCreateElementNode(EntityNode entityNode, string elementName)
        {
            var element = entityNode.Nodes.Cast<ElementNode>().FirstOrDefault(node => node.Name == elementName);

            if (element == null)
            {
                var action = entityNode.Action;
                var metaElement = entityNode.Action.OutboundMeta.Elements.OfType<IMetaElementWithKey>()
                    .First(f => f.Name == elementName);

                element = new ElementNode(DataModel, action, metaElement);
            }

            return element;
        }

        /// <summary>
        /// Only the first two dot-separated parts are used. "Customer.Id" gives ("Customer", "Id"),
        /// "Customer" gives ("Customer", null), and "A.B.C" gives ("A", "B").
        /// </summary>
        public static (string entityName, string elementName) SplitPath(string path)
        {
            var parts = path.Split('.');
            var entityName = parts[0];
            var elementName = parts.Length > 1 ? parts[1] : null;

            return (entityName, elementName);
        }

        /// <summary>
        /// After the rebuild, the checkbox map is refreshed from the new nodes.
        /// </summary>
        private void RestoreAllNodes()
        {
            // Just rebuild the entire tree
            BuildTree();
            UpdateCheckBoxState();
        }

        public void ClearFilter()
        {
            RestoreAllNodes();
        }

        /// <summary>
        /// Checks or unchecks a node by its FullPath, using the path-based overload.
        /// </summary>
        public void CheckNode(TreeViewNode node, bool check)
        {
            CheckNode(node.FullPath, check);
        }
    }
}
