/*
 * Backs a tree row control inside a diagram node. It holds display dependency properties and
 * forwards Meta, Action and MetaElement from its DataContext when that is a TreeItem, so all three
 * are null otherwise. The visual tree is walked to find the enclosing diagram object, the owning
 * document, and the GoXam diagram whose links touch this element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Northwoods.GoXam;

namespace Selmerel.TransferFlowUI
{
    public partial class TreeElement : IDiagramTreeNode
    {
        /// <summary>
        /// Cached result of GetDiagramObjectParent. A null result is not cached, so the walk
        /// repeats on every access until an ancestor is found.
        /// </summary>
        private IDiagramObject _DiagramObjectParent = null;

        public TreeElement()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to ImageType.Root.
        /// </summary>
        public static readonly DependencyProperty ImageTypeProperty = DependencyProperty.Register("ImageType", typeof(ImageType), typeof(TreeElement), new PropertyMetadata(ImageType.Root));

        public ImageType ImageType
        {
            get => (ImageType)GetValue(ImageTypeProperty);
            set => SetValue(ImageTypeProperty, value);
        }

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TreeElement), new PropertyMetadata(null));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static readonly DependencyProperty LeftMarginProperty = DependencyProperty.Register("LeftMargin", typeof(int), typeof(TreeElement), new PropertyMetadata(0));

        public int LeftMargin
        {
            get => (int)GetValue(LeftMarginProperty);
            set => SetValue(LeftMarginProperty, value);
        }

        public static readonly DependencyProperty IsBoldProperty = DependencyProperty.Register("IsBold", typeof(bool), typeof(TreeElement), new PropertyMetadata(false));

        public bool IsBold
        {
            get => (bool)GetValue(IsBoldProperty);
            set => SetValue(IsBoldProperty, value);
        }
        
        IDiagramObject IDiagramObject.DiagramObjectParent
        {
            get
            {
                return _DiagramObjectParent ?? (_DiagramObjectParent = GetDiagramObjectParent());
            }
        }

        /// <summary>
        /// Reaches the document through the top-level diagram object, which must be a
        /// BaseNodeControl; any other type makes the cast throw InvalidCastException.
        /// </summary>
        public IDiagramDocument Document { get => ((BaseNodeControl)((IDiagramObject)this).TopLevelObject).Document; }

        public bool SuspendsUpdates { get; set; }

        /// <summary>
        /// <see cref="IHaveLinks.Links"/>
        /// </summary>
        public IEnumerable<IDiagramLink> Links => GetLinks();

        public string ObjectPath
        {
            get
            {
                // Built from the display meta of the item data and this row's meta, so it needs a
                // TreeItem DataContext with non-null item data.
                return Selmerel.Core.ObjectPath.GetPathForObject(Action.GetDisplayMeta(), Meta).ToString();
            }
        }

        public bool IsHeader { get; set; }

        public IMetaObject Meta { get => (base.DataContext as TreeItem)?.Meta; }

        public int Depth { get; set; }
        
        public MemberType MemberType { get; set; }

        public PortDirection PortDirection { get; set; }

        public IFlowItemData Action => (base.DataContext as TreeItem)?.ItemData;

        public IMetaElement MetaElement => (base.DataContext as TreeItem)?.MetaElement;

        /// <summary>
        /// <see cref="IHaveLinks.Links"/>
        /// </summary>
        private IEnumerable<IDiagramLink> GetLinks()
        {
            var parent = VisualTreeHelper.GetParent(this);
            // Only the direct parent is checked and, if that is not the Diagram, its own parent;
            // an element placed deeper than two levels below the Diagram gets no links.
            if (parent != null && !(parent is Northwoods.GoXam.Diagram))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            var diagram = parent as Northwoods.GoXam.Diagram;
            if (diagram == null)
            {
                return Enumerable.Empty<IDiagramLink>();
            }

            // Links connected to this element at either end are returned. The query is lazy: the
            // diagram's links are filtered again on each enumeration, so the result reflects links
            // added or removed after the call.
            return diagram.Links.Where((Link link) => link.FromPort == this || link.ToPort == this).Select((Link link) => BaseLinkControl.CreateDiagramLink(link));
        }

        private IDiagramObject GetDiagramObjectParent()
        {
            var parent = VisualTreeHelper.GetParent(this);
            // Stops at the first ancestor that implements IDiagramObject; reaching the top of the
            // visual tree returns null.
            while (!(parent is IDiagramObject))
            {
                if (parent == null)
                {
                    return null;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as IDiagramObject;
        }
    }
}
