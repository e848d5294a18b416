/*
 * Builds the view-model tree shown inside a transfer-flow diagram node, where each TreeItem is one
 * row for a meta object or meta element and its child rows are held in Items. SetItems expands the
 * row's meta and adds element rows and nested object rows. Each nested object row calls SetItems
 * in turn, so a whole subtree is created up front. Each row's requested PortDirection is narrowed
 * into the effective Direction by the meta's read/write rules and port-hiding indicators, and
 * TreeItemUtility picks the requested direction from item-data path usage when that is available.
 * Display flags, the renderer, the node and the action are copied from parent to child, while
 * expansion, selection and port colours raise change notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.DataTransfer.REST;
using Northwoods.GoXam;
using Northwoods.GoXam.Model;

namespace Selmerel.TransferFlowUI
{
    public class TreeItem : INotifyPropertyChanged
    {
        private bool _IsExpanded;
        private bool _IsSelected;
        /// <summary>
        /// Requested direction; the setter derives the effective Direction from it.
        /// </summary>
        private PortDirection _portDirection;

        /// <summary> Will count any time a tree item is created </summary>
        public static int Count = 0;

        public bool ShowElements { get; set; } = true;

        public bool ShowNewElement { get; set; } = true;

        public bool ShowChildren { get; set; } = true; 
        
        public bool ShowParents { get; set; } = true;
        
        public bool HideMappingPorts { get; set; } = false;

        /// <summary>
        /// Child rows. The id/text constructor can adopt a caller's collection; the other
        /// constructors keep this fresh one.
        /// </summary>
        public ObservableCollection<TreeItem> Items { get; set; } = new ObservableCollection<TreeItem>();

        public TreeItem(string id, string txt, int hierarchyIdx, DiagramViewFlowBaseWpf view, ObservableCollection<TreeItem> items = null)
        {
            Id = id;
            Text = txt;
            HierarchicalIndex = hierarchyIdx;
            // Count is shared by all instances, so Index is a running number across every TreeItem
            // created, starting at 1.
            Index = ++Count;
            Items = items ?? new ObservableCollection<TreeItem>();
            View = view;
        }

        public TreeItem(IMetaElement metaElement, int parentHierarchicalIndex, TreeItem parent, DiagramViewFlowBaseWpf view)
        {
            Id = metaElement.Name;
            Text = metaElement.Name;
            ToolTipText = metaElement.Name;
            HierarchicalIndex = parentHierarchicalIndex + 1;
            Index = ++Count;
            ImageType = ImageType.Element;
            Parent = parent;
            MetaElement = metaElement;
            View = view;
        }

        public TreeItem(IMetaObject metaObject, DiagramViewFlowBaseWpf view, TreeItem parent = null, FlowDocumentItemAction action = null, PortDirection portDirection = PortDirection.Both)
        {
            // With a null meta object the item stays unconfigured: no view, id, parent or Index is
            // assigned.
            if (metaObject == null)
            {
                return;
            }

            View = view;
            ToolTipText = metaObject.Name;
            Action = action;
            // Reads ItemData, which comes from the Action assigned just above, so these two lines
            // cannot be swapped.
            ShowMessages = View.ShowActionMessages && ItemData?.ShowMessages() == true;
            Id = metaObject.Name;
            Meta = metaObject;
            Parent = parent;
            // Counts ancestors through Parent, so it must come after the Parent assignment: a root
            // gets 0 and its child 1.
            HierarchicalIndex = FindMetaHierarchicalIndex(this);
            Index = ++Count;
            // PortDirection has not been set at this point, so Direction takes the field's default
            // value; the working direction is applied later through the PortDirection setter.
            Direction = PortDirection;
        }

        public IMetaObject Meta { get; set; }

        public IMetaElement MetaElement { get; set; }

        /// <summary>
        /// Element rows may map outward only if the element is readable. Object rows may map
        /// outward unless their meta carries indicators with HideOutboundPorts set; a meta without
        /// indicators, or no meta at all, is allowed.
        /// </summary>
        protected bool IsOutgoingMapAllowed()
        {
            if (MetaElement != null)
            {
                return MetaElement.IsReadable();
            }

            return Meta is not IMetaObjectWithIndicators o
                || !o.Indicator.HasFlag(MetaObjectIndicators.HideOutboundPorts);
        }

        /// <summary>
        /// Mirror of the outgoing rule: element writability, or the HideInboundPorts
        /// indicator for object rows.
        /// </summary>
        protected bool IsIncomingMapAllowed()
        {
            if (MetaElement != null)
            {
                return MetaElement.IsWriteable();
            }

            return Meta is not IMetaObjectWithIndicators o
                || !o.Indicator.HasFlag(MetaObjectIndicators.HideInboundPorts);
        }

        /// <summary>
        /// Maps element access to a requested direction: read and write gives Both, write only
        /// gives Outgoing, and read only gives Incoming. With neither, only Direction is set to
        /// None and PortDirection is left as it was. Elements without read/write information get
        /// Both.
        /// </summary>
        private void SetPortDirection(IMetaElement metaElement)
        {
            if(metaElement is IMetaElementWithReadWrite fieldElement)
            {
                if (fieldElement.CanWrite && fieldElement.CanRead)
                {
                    PortDirection = PortDirection.Both;
                }
                else if (fieldElement.CanWrite)
                {
                    PortDirection = PortDirection.Outgoing;
                }
                else if (fieldElement.CanRead)
                {
                    PortDirection = PortDirection.Incoming;
                }
                else
                {
                    Direction = PortDirection.None;
                }   
            }
            else
            {
                PortDirection = PortDirection.Both;
            }
        }

        public MemberType MemberType { get; set; }

        public FlowDocumentItemAction Action { get; set; }

        public IFlowItemData ItemData => Action?.ItemData;

        /// <summary>
        /// Holds the requested direction; the setter narrows it into Direction using the allow
        /// checks. For example, Both requested for an element that is readable but not writeable
        /// allows outgoing and refuses incoming, so Direction becomes Outgoing. Requesting None
        /// leaves Direction as it was.
        /// </summary>
        public PortDirection PortDirection
        {
            get => _portDirection;
            set
            {
                _portDirection = value;
                if (PortDirection == PortDirection.Both)
                {
                    if (IsOutgoingMapAllowed() && IsIncomingMapAllowed())
                    {
                        Direction = PortDirection.Both;
                    }
                    else if (IsOutgoingMapAllowed())
                    {
                        Direction = PortDirection.Outgoing;
                    }
                    else if (IsIncomingMapAllowed())
                    {
                        Direction = PortDirection.Incoming;
                    }
                    else
                    {
                        Direction = PortDirection.None;
                    }
                    return;
                }

                if (PortDirection == PortDirection.Incoming)
                {
                    if (IsIncomingMapAllowed())
                    {
                        Direction = PortDirection.Incoming;
                    }
                    else
                    {
                        Direction = PortDirection.None;
                    }
                    return;
                }

                if (PortDirection == PortDirection.Outgoing)
                {
                    if (IsOutgoingMapAllowed())
                    {
                        Direction = PortDirection.Outgoing;
                    }
                    else
                    {
                        Direction = PortDirection.None;
                    }
                }
            }
        }

        public bool ShowKeysOnly { get; set; }

        public bool ShowMessages { get; set; }

        public bool ShowHeader { get; set; }

        public bool IsSorted { get; set; }

        public void SetItems()
        {
            // Rows built from a meta element or by the id/text constructor have no Meta, so they
            // get no children.
            if (this.Meta == null)
            {
                return;
            }

            // Expand the metaObject
            if (Meta is INeedsExpanding e)
            {
                e.Expand();
            }

            // Metas that define a node sequence keep their elements and objects interleaved in
            // that order instead of the standard grouping.
            if (Meta is ISupportsNodeSequence nodeSequence)
            {
                AddItemsInSequencedOrder(nodeSequence);
            }
            else
            {
                AddItemsInStandardOrder(Meta);
            }

            // Only the row whose meta name matches the item data's name starts expanded, and
            // ItemData must be non-null here. Setting IsExpanded to true also expands every
            // ancestor.
            IsExpanded = ItemData.Name == Meta.Name;
        }

        /// <summary>
        /// Row order is elements first, then referenced objects, then child objects, and finally
        /// messages.
        /// </summary>
        private void AddItemsInStandardOrder(IMetaObject meta)
        {
            if (ShowElements)
            {
                AddElements(meta.Elements, meta);
            }

            AddReferencedAndChildrenAndMessages(meta);
        }

        private void AddReferencedAndChildrenAndMessages(IMetaObject meta)
        {
            if (meta.Referenced != null)
            {
                // Sorted mode uses the meta's sorted copies; otherwise the meta's own lists are
                // read. Referenced objects are listed regardless of ShowChildren.
                var referencedItems = IsSorted ? (IList)meta.GetReferencedSorted() : meta.Referenced;
                for (int i = 0; i < referencedItems.Count; ++i)
                {
                    AddNode(meta, (IMetaObject)referencedItems[i], MemberType.Referenced);
                }
            }

            if (ShowChildren && meta.Children != null)
            {
                var childItems = IsSorted ? (IList)meta.GetChildrenSorted() : meta.Children;
                for (int i = 0; i < childItems.Count; ++i)
                {
                    AddNode(meta, (IMetaObject)childItems[i], MemberType.Child);
                }
            }

            // Messages get their own referenced row only when messages are shown, the meta
            // supports them and this row's requested direction is Outgoing or Both.
            if (ShowMessages && meta is IMetaObjectWithMessages o && this.PortDirection is PortDirection.Outgoing or PortDirection.Both)
            {
                AddNode(o, o.Messages, MemberType.Referenced);
            }
        }

        public TreeItem Header { get; set; }

        public string ObjectPath
        {
            get
            {
                // Joins Ids from the root down with dots: root Order, child Lines and element Qty
                // give Order.Lines.Qty. PathString builds the same string.
                if (this.Parent != null)
                {
                    return this.Parent.ObjectPath + "." + this.Id;
                }
                return this.Id;
            }
        }

        protected void AddElements(IMetaElementList iRuleMetaElementList, IMetaObject ruleMeta)
        {
            // get elements
            var ruleMetaElements = IsSorted
                ? ruleMeta.GetElementsSorted()
                : (ICollection)iRuleMetaElementList;

            // Every listed element inherits this row's requested direction.
            foreach (IMetaElement element in ruleMetaElements)
            {
                AddElement(ruleMeta, element, PortDirection);
            }
            
            var itemData = GetItemData();
            // The extra "new" row needs all of the following: the flag on, unshared item data with
            // inbound meta, item data that allows adding at this ObjectPath, an incoming-capable
            // direction, a meta that is not a messages meta, and a valid parent path.
            if (ShowNewElement && !itemData.IsShared && itemData.HasInboundMeta())
            {
                if (itemData is ICanAddElement flow && CanAddElement(flow))
                {
                    // Add "New" Element
                    if (PortDirection.HasFlag(PortDirection.Incoming) || PortDirection.HasFlag(PortDirection.Both))
                    {
                        if (!(ruleMeta is MessagesMetaObject) && itemData.IsValidNode(GetParentObjectPath(ruleMeta)))
                        {
                            // A boolean element named by ParameterConstants.SurroundedNew, always
                            // added as Incoming only.
                            var element = new MetaElement(ParameterConstants.SurroundedNew, DataType.Boolean);
                            AddElement(ruleMeta, element, PortDirection.Incoming);
                        }
                    }
                }
            }
        }

        private bool CanAddElement(ICanAddElement addElement)
        {
            return addElement.CanAddElement(ObjectPath);
        }

        public ObjectPath GetParentObjectPath(IMetaObject meta)
        {
            // Builds the path from the root meta down by recursion. For C under B under A, the
            // result nests ObjectPath(ObjectPath(ObjectPath(A), B), C).
            if (meta.Parent == null)
            {
                return new ObjectPath(meta);
            }
            return new ObjectPath(GetParentObjectPath(meta.Parent), meta);
        }

        public IFlowItemData GetItemData()
        {
            return ItemData;
        }

        public bool IsItemDataDataModel()
        {
            return ItemData is DataModelItemDataEntityBase;
        }

        private void AddItemsInSequencedOrder(ISupportsNodeSequence meta)
        {
            IList nodes;

            if (IsSorted)
            {
                nodes = meta.GetNodesSortedAlphabetically();
            }
            else
            {
                nodes = meta.Nodes;
            }

            foreach (var element in nodes)
            {
                if (element is IMetaObject o)
                {
                    var memberType = MemberType.Referenced;
                    // Objects that may occur other than exactly once (MaxOccurs not 1) are shown
                    // as child rows; single ones are shown as references.
                    if (o is ISupportsCardinality c && c.MaxOccurs != 1)
                    {
                        memberType = MemberType.Child;
                    }
                    // The sequence source is this row's Meta, so the cast back to IMetaObject
                    // holds.
                    AddNode((IMetaObject)meta, o, memberType);
                }
                else if (element is IMetaElement metaElement)
                {
                    // A collection element is shown as a child object row built from its
                    // multi-instance meta, instead of as an element row.
                    if(metaElement is IMultipleInstanceElement multipleInstanceElement && multipleInstanceElement.IsCollection)
                    {
                        AddNode((IMetaObject)meta, multipleInstanceElement.MultiInstanceMeta, MemberType.Child);
                    }
                    else
                    {
                        AddElement((IMetaObject)meta, metaElement, PortDirection);
                    }
                }
                else
                {
                    // Any other node type stops the tree build with InvalidOperationException.
                    throw new InvalidOperationException(string.Format("{0} was not of type IMetaElement nor IMetaObject.  Only those two types are allowed.", element));
                }
            }
        }

        public ITreeRenderer TreeRenderer { get; set; }

        private DisplayText GetDisplayText(IMetaObject ruleMeta, IMetaElement element)
        {
            // REST item data uses the renderer's REST-specific text, which also receives the
            // owning meta. TreeRenderer must be set on both paths.
            if (GetItemData() is IRestProperties rest)
            {
                return TreeRenderer.GetRestObjectDisplayText(ruleMeta, element, rest);
            }

            return TreeRenderer.GetDisplayText(element);
        }

        private void AddElement(IMetaObject ruleMeta, IMetaElement element, PortDirection direction)
        {
            // In keys-only mode an element is skipped only when it has key information, is not a
            // primary key, and is a database layout field that is not a foreign key; all other
            // elements stay.
            if (ShowKeysOnly)
            {
                if (element is IMetaElementWithKey withKey && !withKey.IsPrimaryKey) 
                {
                    if (withKey is DbLayoutFieldBase dbField && !dbField.IsForeignKey)
                    {
                        return;
                    }
                }
            }
            // The constructor adds one to the index it is given, so with a header the element sits
            // one level below this row and without one at the same level. With HierarchicalIndex
            // 2, this gives 3 or 2.
            var item = new TreeItem(element, ShowHeader ? HierarchicalIndex : HierarchicalIndex - 1, this, this.View);
            var displayText = GetDisplayText(ruleMeta, element);
            item.Text = displayText.Text;
            item.ToolTipText = displayText.Tooltip;
            // Falls back to the missing-icon image when the renderer supplies no ImageSource.
            item.Source = (displayText.Image as ImageSource) ?? IconManager.MissingIconImage;
            item.Node = Node;
            item.IsExpanded = false;
            item.IsSorted = IsSorted;
            item.MetaElement = element;
            // The setter narrows the direction by the element's readability and writability, using
            // the MetaElement already assigned in the constructor.
            item.PortDirection = direction;
            item.SecondaryText = displayText.DescriptionText;
            item.Action = Action;
            item.Meta = ruleMeta;
            Items.Add(item);
        }

        protected virtual void AddNode(IMetaObject meta, IMetaObject subObject, MemberType memberType)
        {
            // Self-referencing node (MetaObject referencing itself) results in stack overflow. 
            // So filtering it here to prevent any issues
            if (meta == subObject)
            {
                return;
            }
            AddNodeFromMetaObject(subObject, memberType);
        }

        private void AddNodeFromMetaObject(IMetaObject subObject, MemberType memberType)
        {
            // Without a renderer no object row is created, and that subtree is left out without
            // any error.
            if (TreeRenderer is null)
            {
                return;
            }
            var displayText = TreeRenderer.GetDisplayText(subObject, memberType);
            // The constructor derives ShowMessages and the depth from the action and Parent. The
            // initializer then copies this row's display flags, renderer and node so the whole
            // subtree renders alike. Unlike element rows, no missing-icon fallback is applied, so
            // Source can be null.
            var item = new TreeItem(subObject, View, this, Action, PortDirection)
            {
                MemberType = memberType,
                ShowChildren = ShowChildren,
                ShowElements = ShowElements,
                ShowKeysOnly = ShowKeysOnly,
                ShowParents = ShowParents, 
                IsSorted = IsSorted,
                Node = Node,
                TreeRenderer = TreeRenderer,
                HideMappingPorts = HideMappingPorts,
                Source = (displayText.Image as ImageSource),
                ImageType = (memberType == MemberType.Referenced) ? ImageType.ReferencedObject : ImageType.ChildObject,
                Action = Action,
                Text = displayText.Text,
                SecondaryText = displayText.DescriptionText,
                ToolTipText = displayText.Tooltip,
                IsExpanded = false,
                ShowHeader = true
            };
            // The port direction is set once ObjectPath is available through Parent and Id: from
            // path usage for meta-driven item data, else inherited from this row.
            TreeItemUtility.SetPortdirection(item.ItemData, item, item.ObjectPath, PortDirection, subObject);
            Items.Add(item);
            // Fills the new row at once, recursing through the meta graph; AddNode cuts off only
            // direct self-references. SetItems may expand the row, which resets the node's row
            // indexes.
            item.SetItems();
        }

        /// <summary>
        /// Counts ancestors: a root is 0, and each level below adds one.
        /// </summary>
        private int FindMetaHierarchicalIndex(TreeItem item)
        {
            if (item.Parent == null)
            {
                return 0;
            }
            else
            {
                return FindMetaHierarchicalIndex(item.Parent) + 1;
            }
        }

        #region IDiagramTreeNode members

        public string GetObjectPath(IDiagramTreeNode treeNode)
        {
            // Expects a TreeViewItemPort; any other node makes the as-cast null, and the member
            // access then throws NullReferenceException. Returns null when the DataContext is not
            // a TreeItem.
            return ((treeNode as TreeViewItemPort).DataContext as TreeItem)?.ObjectPath;
        }

        #endregion IDiagramTreeNode members

        public DiagramViewFlowBaseWpf View { get; set; }

        public string Text { get; set; }

        public string SecondaryText { get; set; }

        public string ToolTipText { get; set; }

        public string Id { get; set; }

        /// <summary> How many levels down from the top a node is positioned. </summary>
        public int HierarchicalIndex { get; set; }

        /// <summary> Which "row" of the diagram a node is on. </summary>
        public int Index { get; set; }

        public TreeItem Parent { get; set; }

        public BaseNodeData Node { get; set; }

        public string PathString
        {
            get
            {
                if (Parent != null)
                {
                    return Parent.PathString + '.' + Id;
                }
                return Id;
            }
        }

        public ImageSource Source { get; set; }

        public ImageType ImageType { get; set; }

        public bool IsBold => ImageType == ImageType.Root;

        public bool IsExpanded
        {
            get
            {
                return _IsExpanded;
            }
            set
            {
                var oldValue = _IsExpanded;
                _IsExpanded = value;
                // Row indexes are recomputed only when the value actually changes.
                if (oldValue != value)
                {
                    Node?.ResetTreeItemIndexes();
                }

                // Expanding a row expands its parent, whose setter does the same, so every
                // ancestor up to the root opens.
                if (_IsExpanded && Parent != null && !Parent.IsExpanded)
                {
                    Parent.IsExpanded = true;
                }

                // Runs on every assignment of true, even when the row is already expanded.
                if (_IsExpanded)
                {
                    HandleRecursiveExpansion();
                }
                // Raised even when the value did not change.
                RaisePropertyChanged("IsExpanded", oldValue, value);
            }
        }

        private void HandleRecursiveExpansion()
        {
            // Acts only when the meta references itself. It then adds one row for the first
            // referenced object through AddNodeFromMetaObject, bypassing AddNode's self-reference
            // filter, so a self-reference opens one level per expansion.
            if (Meta == null || Meta.Referenced == null || !Meta.Referenced.Contains(Meta)) return;
            
            var firstItem = Meta.Referenced[0];
            AddNodeFromMetaObject(firstItem, MemberType.Referenced);
        }

        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                var oldValue = _IsSelected;
                _IsSelected = value;
                RaisePropertyChanged("IsSelected", oldValue, value);
            }
        }

        private Brush _IncomingPortColor = Brushes.White;

        public Brush IncomingPortColor
        {
            get { return _IncomingPortColor; }
            set
            {
                var oldValue = _IncomingPortColor;
                _IncomingPortColor = value;
                RaisePropertyChanged("IncomingPortColor", oldValue, value);
            }
        }

        private Brush _OutgoingPortColor = Brushes.White;

        public Brush OutgoingPortColor
        {
            get { return _OutgoingPortColor; }
            set
            {
                var oldValue = _OutgoingPortColor;
                _OutgoingPortColor = value;
                RaisePropertyChanged("OutgoingPortColor", oldValue, value);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName, object old, object value)
        {
            // Uses GoXam's ModelChangedEventArgs, so listeners receive the old and new values
            // along with the property name.
            PropertyChanged?.Invoke(this, new ModelChangedEventArgs(propertyName, this, old, value));
        }

        /// <summary>
        /// Collects port descriptions depth-first, children before their parent, into one shared
        /// list. For example, a root with two element rows yields the first element, then the
        /// second element, then the root.
        /// </summary>
        public List<PortData> GetAllPorts(List<PortData> allPorts = null)
        {
            if (allPorts == null)
            {
                allPorts = [];
            }

            foreach (var item in Items)
            {
                item.GetAllPorts(allPorts);
            }

            // Port presence follows the requested PortDirection, not the narrowed Direction, and
            // rows without a MetaElement count as object ports.
            var data = new PortData
            {
                hasIncomingPort = PortDirection is PortDirection.Incoming or PortDirection.Both,
                hasOutgoingPort = PortDirection is PortDirection.Outgoing or PortDirection.Both,
                path = ObjectPath,
                isObjectPort = MetaElement == null
            };

            allPorts.Add(data);
            return allPorts;
        }

        /// <summary>
        /// Effective direction after the allow checks in the PortDirection setter.
        /// </summary>
        public PortDirection Direction { get; set; }

        /// <summary> Get the number of pixels that an item must be indented. </summary>
        public Thickness ToggleMargin
        {
            // 15 pixels plus 16 per level: index 0 gives 15, and index 2 gives 47.
            get => new Thickness((15 + 16 * HierarchicalIndex), 0, 0, 0);
        }
    }

    internal class TreeItemUtility
    {
        /// <summary>
        /// Hidden mapping ports force None. Item data that knows its meta decides by path usage;
        /// otherwise the given default, which AddNodeFromMetaObject passes as the parent row's
        /// requested direction, is used. The result goes through the PortDirection setter, which
        /// narrows it into Direction.
        /// </summary>
        public static void SetPortdirection(IFlowItemData itemData, TreeItem node, string objectPath, PortDirection defaultPortDirection, IMetaObject meta)
        {
            node.PortDirection = node.HideMappingPorts ? PortDirection.None : itemData is IFlowItemDataWithAnyMeta
                ? GetPortDirection(itemData, objectPath)
                : defaultPortDirection;
        }
        
        /// <summary>
        /// Maps path usage to a direction. Any other usage, and item data without meta, gives None.
        /// </summary>
        public static PortDirection GetPortDirection(IFlowItemData itemData, string objectPath)
        {
            PortDirection direction = PortDirection.None;
            if (itemData is IFlowItemDataWithAnyMeta i)
            {
                direction = i.GetPathUsage(objectPath) switch
                {
                    MetaUsage.Both => PortDirection.Both,
                    MetaUsage.Inbound => PortDirection.Incoming,
                    MetaUsage.Outbound => PortDirection.Outgoing,
                    _ => PortDirection.None
                };
            }

            return direction;
        }
    }
}
