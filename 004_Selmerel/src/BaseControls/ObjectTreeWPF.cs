/*
 * Shows the objects of a NetContext as a WPF tree: each context entry becomes a root ObjectNode,
 * and child nodes are filled only when a node is expanded. Assigning NetContext makes sure an
 * image list exists, stores the context and rebuilds the roots. The expand handler fills any node
 * that still needs filling, then raises NodeFilled. Nodes can be found by an ObjectPath, matched
 * on Text, or by a dot-separated string, matched on HeaderText. Plain and checkbox nodes can be
 * added under a parent or at the root.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls.Common;
using System.Collections.Generic;
using Selmerel.BaseControls.ImageList;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
namespace Selmerel.BaseControls
{
    public class ObjectTreeWPF : TreeViewBaseWPF, IObjectTree
    {
        /// <summary>
        /// Has no change callback, so setting DataSource only stores the value and does not rebuild
        /// the tree the way the NetContext setter does.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource", typeof(NetContext), typeof(ObjectTreeWPF));

        public bool ShowElementNode { get; set; } = true;

        public bool ShowChildNodes { get; set; } = true;
        /// <summary>
        /// Written only by the NetContext setter, which also rebuilds the tree.
        /// </summary>
        private NetContext _netContext;

        private bool _showDataTypes = true;

        public ObjectTreeWPF()
        {
            SetValue(BorderBrushProperty, null);
        }

        /// <summary>
        /// OriginalSource is the TreeViewItem that was actually expanded, which may be nested deep
        /// below the item that raised the event. Only ObjectNodes with NeedsFilling are filled, so
        /// expanding a node again does no extra work. SkipSort is copied just before FillNode so
        /// the fill follows the tree's current setting.
        /// </summary>
        private void TreeViewItemExpanded(object sender, RoutedEventArgs e)
        {
            var selectedTreeViewItem = (e.OriginalSource as TreeViewItem);

            if (!(selectedTreeViewItem?.DataContext is ObjectNode objectNode) || !objectNode.NeedsFilling)
                return;

            objectNode.SkipSort = this.SkipSort;
            objectNode.FillNode();
            RaiseNodeFilled(objectNode);
        }

        /// <summary>
        /// Searches only under the first root, which must be an ObjectNode whose Text equals
        /// path.Nodes[0]. For a path A.B.C the root must be "A", then a child "B", then a
        /// grandchild "C". Returns null for a null path, an empty tree or an empty path.
        /// </summary>
        public TreeViewNodeViewModel FindNode(ObjectPath path)
        {
            if (path == null)
                return null;

            if (TreeItems.Count == 0)
                return null;

            if (!(TreeItems[0] is ObjectNode))
                return null;

            if (path.Nodes.Count == 0)
                return null;

            if (TreeItems[0].Text != path.Nodes[0].Name)
                return null;

            return FindNode(TreeItems[0], path, 1);
        }

        /// <summary>
        /// startAt is the index of the next path segment, and the node is returned once every
        /// segment is used. Because FirstOrDefault takes the first result of Select, only the first
        /// child with a matching Text is followed. If that child's subtree fails, null is returned
        /// even when a later sibling has the same name.
        /// </summary>
        private TreeViewNodeViewModel FindNode(TreeViewNodeViewModel node, ObjectPath path, int startAt)
        {
            if (path.Nodes.Count == startAt)
                return node;

            var pathNode = path.Nodes[startAt];
            return node.TreeItems.Cast<TreeViewNodeViewModel>().Where(subNode => subNode.Text == pathNode.Name).Select(subNode => FindNode(subNode, path, startAt + 1)).FirstOrDefault();
        }

        public event EventHandler<TreeViewNodeEventArgs> NodeFilled;

        /// <summary>
        /// With no subscribers this does nothing.
        /// </summary>
        public void RaiseNodeFilled(TreeViewNodeViewModel node)
        {
            NodeFilled?.Invoke(this, new TreeViewNodeEventArgs(node));
        }

        public NetContext DataSource
        {
            get { return (NetContext)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NetContext NetContext
        {
            // The image list is made ready before any node is built. Assigning null clears the
            // tree and leaves it empty.
            set
            {
                PopulateImageList();
                _netContext = value;
                BuildTree();
            }
            get { return _netContext; }
        }

        private void PopulateImageList()
        {
            // An existing image list with images is kept. A null or empty one is replaced through
            // CreateImageList.
            if (ImageList != null && ImageList.ImageList.Any()) return;

            CreateImageList();
        }

        public bool SkipSort { get; set; }

        public bool ShowDataTypes
        {
            get => _showDataTypes;
            set => _showDataTypes = value;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowParentNode { get; set; }


        /// <summary>
        /// Each segment is matched on HeaderText at the current level and that node is expanded.
        /// The walk stops at the first missing segment and leaves earlier nodes expanded.
        /// RemoveEmptyEntries turns "A..B" into A and B. Any root item that is not a BaseNode makes
        /// Cast throw while it is enumerated.
        /// </summary>
        public void ExpandUptoNode(string nodePath)
        {
            var parts = nodePath.Split(new[]
            {
                '.'
            }, StringSplitOptions.RemoveEmptyEntries);

            var currentLevel = Items.Cast<BaseNode>();
            foreach (var part in parts)
            {
                var node = currentLevel.FirstOrDefault(n => n.HeaderText == part);

                if (node == null)
                    return;

                node.IsExpanded = true;

                currentLevel = node.TreeItems.Cast<BaseNode>();
            }
        }

        /// <summary>
        /// The node is checkable and starts in the given checked state. Without a parent it is
        /// added to Items.
        /// </summary>
        public TreeViewNodeViewModel AddCheckboxNode(string text, bool isChecked, object tag = null, TreeViewNodeViewModel parentNode = null)
        {
            var checkBox = new CheckBox
            {
                Content = text,
                IsChecked = isChecked,
                Tag = tag,
                VerticalAlignment = VerticalAlignment.Center
            };

            var node = new TreeViewNodeViewModel(this) { HeaderText = text, IsChecked = isChecked, IsCheckable = true, Tag = tag };
            if (parentNode != null)
            {
                parentNode.Add(node);
            }
            else
            {
                Items.Add(node);
            }
            return node;
        }

        /// <summary>
        /// The image is looked up by ImageKey. Without a parent the node is added to TreeItems.
        /// </summary>
        public TreeViewNodeViewModel AddCheckboxNodeWithImage(string text, bool isChecked, string ImageKey, object tag = null, TreeViewNodeViewModel parentNode = null)
        {
            var checkBox = new CheckBox
            {
                Content = text,
                IsChecked = isChecked,
                Tag = tag,
                VerticalAlignment = VerticalAlignment.Center
            };

            var image = GetNodeImage(ImageKey);

            var imageControl = new ImageControlBlock<CheckBox>(checkBox, image, null);
            var panel = imageControl.Panel;

            var node = new TreeViewNodeViewModel(this) { HeaderText = text, IsChecked = isChecked, IsCheckable = true, ImageKey = ImageKey, Tag = tag };
            if (parentNode != null)
            {
                parentNode.Add(node);
            }
            else
            {
                this.TreeItems.Add(node);
            }
            return node;
        }

        /// <summary>
        /// Reuses a node passed in: marks it checkable, sets its Tag and clears its existing
        /// children before attaching it.
        /// </summary>
        public virtual TreeViewNodeViewModel AddCheckboxNodeWithImage(TreeViewNodeViewModel node, bool isChecked, string ImageKey, TreeViewNodeViewModel parentNode, bool isChild,  object tag = null)
        {
            var checkBox = new CheckBox
            {
                Content = node.HeaderText,
                IsChecked = isChecked,
                Tag = tag,
                VerticalAlignment = VerticalAlignment.Center
            };

            node.IsCheckable = true;
            node.IsChecked = isChecked;
            var image = GetNodeImage(node.ImageKey);

            var imageControl = new ImageControlBlock<CheckBox>(checkBox, image, null);
            var panel = imageControl.Panel;

            if (!isChild)
            {
                node.Tag = tag;
            }
            else
            {
                node.Tag = tag;
            }
            node.TreeItems.Clear();

            if (parentNode != null)
            {
                parentNode.Add(node);
            }
            else
            {
                this.TreeItems.Add(node);
            }
            return node;
        }

        /// <summary>
        /// Without a parent the node is added to Items.
        /// </summary>
        public TreeViewNodeViewModel AddNode(string text, object tag = null, TreeViewNodeViewModel parentNode = null)
        {
            var node = new TreeViewNodeViewModel(this) { HeaderText = text, Tag = tag };

            if (parentNode != null)
            {
                parentNode.Add(node);
            }
            else
            {
                this.Items.Add(node);
            }
            return node;
        }

        /// <summary>
        /// Walks the path the same way as ExpandUptoNode but expands nothing. Returns null when a
        /// segment is missing or the path has no segments.
        /// </summary>
        public BaseNode FindNode(string nodePath)
        {
            var parts = nodePath.Split(new[]
            {
                '.'
            }, StringSplitOptions.RemoveEmptyEntries);

            var currentLevel = Items.Cast<BaseNode>();
            BaseNode node = null;
            foreach (var part in parts)
            {
                node = currentLevel.FirstOrDefault(n => n.HeaderText == part);
                if (node == null)
                    return null;
                currentLevel = node.TreeItems.Cast<BaseNode>();
            }

            return node;
        }

        /// <summary>
        /// Virtual so a subclass can register other images. Each call makes a fresh ImageListWPF
        /// before adding keys.
        /// </summary>
        protected virtual void CreateImageList()
        {
            ImageList = new ImageListWPF();
            AddObjectNodeImageKeys(ImageList.Images);
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so this must run only on a dictionary that
        /// does not yet hold these keys, as it does on the fresh list from CreateImageList.
        /// </summary>
        private void AddObjectNodeImageKeys(Dictionary<string, object> imageList)
        {
            imageList.Add(ELEMENT_NAME, IconManager.GetImage(Localizable.Images.RuleElement16));

            imageList.Add(COMPOSITE_COMPONENT_NAME, IconManager.GetImage(Localizable.Images.RuleSubElement16));

            imageList.Add(OBJECT_NAME, IconManager.GetImage(Localizable.Images.RuleObject16));

            imageList.Add("__Parent", IconManager.GetImage(Localizable.Images.RuleParentObject16));

            imageList.Add(REF_OBJECT_NAME, IconManager.GetImage(Localizable.Images.RuleReferencedObject16));

            imageList.Add(CHILD_OBJECT_NAME, IconManager.GetImage(Localizable.Images.RuleObjectCollection16));
        }

        /// <summary>
        /// Creates one root per context entry. An entry whose ObjectName is empty, with Meta.Name
        /// "Order", gets the root text "Order".
        /// </summary>
        protected virtual void BuildTree()
        {
            TreeItems.Clear();

            if (NetContext == null)
                return;

            foreach (NetContextEntry sourceObject in NetContext)
            {
                var objectName = String.IsNullOrEmpty(sourceObject.ObjectName)
                    ? sourceObject.Meta.Name
                    : sourceObject.ObjectName;
                AddContextObject(objectName, sourceObject.Meta);
            }
        }

        private void AddContextObject(string objectName, IMetaObject meta)
        {
            // The tree's SkipSort is copied when the node is made, so a later change affects this
            // root only when the expand handler copies it again.
            var objectNode = new ObjectNode(objectName, meta, this) { SkipSort = SkipSort };
            TreeItems.Add(objectNode);
        }

        /// <summary>
        /// Returns an empty string when ShowDataTypes is off. The node's parent must be an
        /// ObjectNode with Meta. An ElementNode under a container that supports a node sequence is
        /// found by its Meta in that sequence; any other node is found by name in Elements. If
        /// found, the result is the data type in parentheses, such as "(String)"; otherwise the
        /// node's Text is returned unchanged.
        /// </summary>
        protected string GetElementDataTypeText(TreeViewNodeViewModel node)
        {
            if (!ShowDataTypes)
                return String.Empty;

            var elementName = node.Text;
            var containerNode = node.ParentNode as ObjectNode;
            if (containerNode != null)
            {
                var container = containerNode.Meta;
                if (container != null)
                {
                    var innerNodeIndex = container is ISupportsNodeSequence sequence && node is ElementNode elementNode ? sequence.Nodes.IndexOf(elementNode.Meta) : container.Elements.IndexOf(elementName);
                    if (innerNodeIndex >= 0)
                    {
                        var element = container is ISupportsNodeSequence && node is ElementNode ? (IMetaElement)((ISupportsNodeSequence)container).Nodes[innerNodeIndex] : (IMetaElement)((IList)container.Elements)[innerNodeIndex];
                        elementName = $"({element.DataType})";
                    }
                }
            }
            return elementName;
        }
    }

    public class TreeViewNodeEventArgs : EventArgs
    {
        public TreeViewNodeViewModel Node;

        public TreeViewNodeEventArgs(TreeViewNodeViewModel node)
        {
            Node = node;
        }
    }

    /// <summary>
    /// Node whose Meta is the referenced object, with the owning object kept in Container and the
    /// referenced-object image key applied.
    /// </summary>
    public class ReferencedObjectNode : ObjectNode
    {
        public IMetaObject Container;

        public ReferencedObjectNode(string text, IMetaObject container, IMetaObject referenced, TreeViewBaseWPF tree)
            : base(text, referenced, tree)
        {
            Container = container;
            ImageKey = REF_OBJECT_NAME;
        }
    }


}
