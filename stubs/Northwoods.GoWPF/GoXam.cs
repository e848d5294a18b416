// Stand-in for Northwoods GoXam for WPF (diagram control, parts, model, tools, layouts), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Northwoods.GoXam.Layout;
using Northwoods.GoXam.Model;
using Northwoods.GoXam.Tool;

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.nwoods.com/GoXam", "Northwoods.GoXam")]

namespace Northwoods.GoXam
{
    public enum SearchLayers { None = 0, Nodes = 1, Links = 2, Parts = 3, Adornments = 4, All = 7 }
    public enum LinkRouting { Normal, Orthogonal, AvoidsNodes }
    public enum Orientation { Horizontal, Vertical }
    public enum LinkCurve { None, JumpOver, JumpGap, Bezier }

    public struct Spot
    {
        public Spot(double x, double y) : this(x, y, 0, 0) { }
        public Spot(double x, double y, double offx, double offy) { X = x; Y = y; OffsetX = offx; OffsetY = offy; }
        public double X { get; }
        public double Y { get; }
        public double OffsetX { get; }
        public double OffsetY { get; }
        public static readonly Spot None = new Spot(double.NaN, double.NaN);
        public static readonly Spot TopLeft = new Spot(0, 0), TopCenter = new Spot(0.5, 0), TopRight = new Spot(1, 0);
        public static readonly Spot MiddleLeft = new Spot(0, 0.5), Center = new Spot(0.5, 0.5), MiddleRight = new Spot(1, 0.5);
        public static readonly Spot BottomLeft = new Spot(0, 1), BottomCenter = new Spot(0.5, 1), BottomRight = new Spot(1, 1);
        public static readonly Spot MiddleTop = TopCenter, MiddleBottom = BottomCenter;
        public static readonly Spot LeftSide = MiddleLeft, RightSide = MiddleRight, TopSide = TopCenter, BottomSide = BottomCenter;
        public bool IsNoSpot => double.IsNaN(X);
        public Point PointInRect(Rect r) => IsNoSpot ? new Point(r.X + r.Width / 2, r.Y + r.Height / 2) : new Point(r.X + X * r.Width + OffsetX, r.Y + Y * r.Height + OffsetY);
    }

    public class DiagramEventArgs : RoutedEventArgs
    {
        public DiagramEventArgs() { }
        public DiagramEventArgs(Diagram diagram, Part part) { Diagram = diagram; Part = part; }
        public Diagram Diagram { get; set; }
        public Part Part { get; set; }
        public bool Cancel { get; set; }
    }

    public class Part : ContentPresenter
    {
        public Diagram Diagram { get; internal set; }
        public object Data { get => DataContext; set => DataContext = value; }
        public virtual Rect Bounds { get => new Rect(Location, new Size(double.IsNaN(Width) ? ActualWidth : Width, double.IsNaN(Height) ? ActualHeight : Height)); }
        public virtual Point Location { get; set; }
        public virtual Point Position { get => Location; set => Location = value; }
        public bool IsSelected { get; set; }
        public bool Selectable { get; set; } = true;
        public bool Deletable { get; set; } = true;
        public bool Copyable { get; set; } = true;
        public bool Movable { get; set; } = true;
        public bool Resizable { get; set; }
        public bool Reshapable { get; set; }
        public bool Visible { get => Visibility == Visibility.Visible; set => Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        public string LayerName { get; set; }
        public string Category { get; set; }
        public FrameworkElement VisualElement => Content as FrameworkElement;
        public bool SelectionAdorned { get; set; } = true;
        public DataTemplate SelectionAdornmentTemplate { get; set; }
        public DataTemplate ResizeAdornmentTemplate { get; set; }
        public string SelectionElementName { get; set; }
        public FrameworkElement SelectionElement => VisualElement;
        public Rect GetElementBounds(FrameworkElement elt)
        {
            if (elt == null || elt == this || elt == VisualElement) return Bounds;
            try { Point p = elt.TransformToAncestor(this).Transform(new Point()); return new Rect(Location.X + p.X, Location.Y + p.Y, elt.ActualWidth, elt.ActualHeight); }
            catch (InvalidOperationException) { return Bounds; }
        }
        public virtual void UpdateLayout(bool invalidate) { }
        public virtual void Remeasure() => InvalidateMeasure();
    }

    public class Node : Part
    {
        private readonly List<Link> _links = new List<Link>();
        public IEnumerable<Link> LinksConnected => _links.ToArray();
        public IEnumerable<Link> LinksInto => _links.Where(l => l.ToNode == this).ToArray();
        public IEnumerable<Link> LinksOutOf => _links.Where(l => l.FromNode == this).ToArray();
        public IEnumerable<Node> NodesConnected => _links.Select(l => l.FromNode == this ? l.ToNode : l.FromNode).Where(n => n != null).Distinct().ToArray();
        public bool IsExpandedTree { get; set; } = true;
        public bool IsLinkLabel { get; set; }
        internal void AddLink(Link l) { if (!_links.Contains(l)) _links.Add(l); }
        internal void RemoveLink(Link l) => _links.Remove(l);
        public virtual FrameworkElement FindPort(string portid, bool from) => VisualElement;
        public IEnumerable<FrameworkElement> Ports { get { if (VisualElement != null) yield return VisualElement; } }
        public static readonly DependencyProperty PortIdProperty = DependencyProperty.RegisterAttached("PortId", typeof(string), typeof(Node));
        public static string GetPortId(DependencyObject d) => (string)d.GetValue(PortIdProperty);
        public double ZOrder { get; set; }
        public IEnumerable<Link> FindLinksConnectedWithPort(string portid) => _links.Where(l => (l.FromNode == this && l.FromPortId == portid) || (l.ToNode == this && l.ToPortId == portid)).ToArray();
        public Point GetElementPoint(FrameworkElement elt, Spot spot) => spot.PointInRect(GetElementBounds(elt));
    }

    public class Link : Part
    {
        private Node _from, _to;
        public Link() { Route = new Route { Link = this }; }
        public Route Route { get; set; }
        public Node FromNode { get => _from; set { _from?.RemoveLink(this); _from = value; _from?.AddLink(this); } }
        public Node ToNode { get => _to; set { _to?.RemoveLink(this); _to = value; _to?.AddLink(this); } }
        public FrameworkElement FromPort { get; set; }
        public FrameworkElement ToPort { get; set; }
        public string FromPortId { get; set; }
        public string ToPortId { get; set; }
        public Node LabelNode { get; set; }
        public Node GetOtherNode(Node n) => n == _from ? _to : _from;
        public void InvalidateRelationships() => Route?.InvalidateRoute();
    }

    public class Route : DependencyObject
    {
        public Link Link { get; internal set; }
        public PointCollection Points { get; set; } = new PointCollection();
        public int PointsCount => Points?.Count ?? 0;
        public LinkRouting Routing { get; set; }
        public LinkCurve Curve { get; set; }
        public double Corner { get; set; }
        public double Curviness { get; set; } = double.NaN;
        public Spot FromSpot { get; set; } = Spot.None;
        public Spot ToSpot { get; set; } = Spot.None;
        public double FromEndSegmentLength { get; set; } = 10;
        public double ToEndSegmentLength { get; set; } = 10;
        public bool Adjusting { get; set; }
        public Point GetPoint(int i) => Points[i];
        public virtual void RecomputePoints() => ComputePoints();
        protected virtual bool ComputePoints()
        {
            if (Link?.FromNode == null || Link.ToNode == null) return false;
            Point from = GetLinkPoint(Link.FromNode, Link.FromPort, FromSpot, true, Routing == LinkRouting.Orthogonal, Link.ToNode, Link.ToPort);
            Point to = GetLinkPoint(Link.ToNode, Link.ToPort, ToSpot, false, Routing == LinkRouting.Orthogonal, Link.FromNode, Link.FromPort);
            Points = new PointCollection { from, to };
            return true;
        }
        public virtual Point GetLinkPoint(Node node, FrameworkElement port, Spot spot, bool from, bool ortho, Node othernode, FrameworkElement otherport)
        {
            Rect r = node.GetElementBounds(port);
            if (!spot.IsNoSpot) return spot.PointInRect(r);
            Rect o = othernode.GetElementBounds(otherport);
            return GetLinkPointFromPoint(node, port, new Point(r.X + r.Width / 2, r.Y + r.Height / 2), new Point(o.X + o.Width / 2, o.Y + o.Height / 2), from);
        }
        protected virtual Point GetLinkPointFromPoint(Node node, FrameworkElement port, Point focus, Point p, bool from) => focus;
        protected virtual void AddOrthoPoints(Point startFrom, double fromDir, Point endTo, double toDir, Node fromnode, Node tonode) { Points.Add(startFrom); Points.Add(endTo); }
        public virtual void InvalidateRoute() => RecomputePoints();
    }

    public class LinkPanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize) { foreach (UIElement c in InternalChildren) c.Measure(availableSize); return new Size(); }
        protected override Size ArrangeOverride(Size finalSize) { foreach (UIElement c in InternalChildren) c.Arrange(new Rect(c.DesiredSize)); return finalSize; }
    }

    public class PartManager
    {
        public class PartBinding
        {
            public PartBinding(Part part, object data) { Part = part; Data = data; }
            public Part Part { get; }
            public Node Node => Part as Node;
            public Link Link => Part as Link;
            public object Data { get; }
        }
        private readonly List<Node> _nodes = new List<Node>();
        private readonly List<Link> _links = new List<Link>();
        public PartManager() { }
        public Diagram Diagram { get; internal set; }
        public IEnumerable<Node> Nodes => _nodes;
        public IEnumerable<Link> Links => _links;
        public IEnumerable<Part> SelectedParts => _nodes.Cast<Part>().Concat(_links).Where(p => p.IsSelected);
        public virtual Node FindNodeForData(object nodedata, IDiagramModel model) => _nodes.FirstOrDefault(n => Equals(n.Data, nodedata));
        public virtual Link FindLinkForData(object linkdata, IDiagramModel model) => _links.FirstOrDefault(l => Equals(l.Data, linkdata));
        public virtual Node AddNodeForData(object nodedata, IDiagramModel model)
        {
            Node n = FindNodeForData(nodedata, model);
            if (n != null) return n;
            n = MakeNodeForData(nodedata, model, false, false, null, null);
            if (n == null) return null;
            n.Diagram = Diagram; n.Data = nodedata; _nodes.Add(n); return n;
        }
        public virtual Link AddLinkForData(object linkdata, IDiagramModel model)
        {
            Link l = FindLinkForData(linkdata, model) ?? new Link { Data = linkdata, Diagram = Diagram };
            if (!_links.Contains(l)) _links.Add(l);
            return l;
        }
        public virtual void RemoveNodeForData(object nodedata, IDiagramModel model) { Node n = FindNodeForData(nodedata, model); if (n == null) return; foreach (Link l in n.LinksConnected) _links.Remove(l); _nodes.Remove(n); }
        public virtual void RemoveLinkForData(object linkdata, IDiagramModel model) { Link l = FindLinkForData(linkdata, model); if (l == null) return; l.FromNode = null; l.ToNode = null; _links.Remove(l); }
        protected virtual Node MakeNodeForData(object nodedata, IDiagramModel model, bool isgroup, bool islinklabel, string category, DataTemplate templ) => new Node { Content = nodedata, ContentTemplate = templ, Category = category, IsLinkLabel = islinklabel };
        public virtual void RebuildNodeElements() { }
        public virtual void RebuildLinkElements() => DoRebuildLinkElements();
        protected virtual void DoRebuildLinkElements() { }
        public virtual void ClearAll() { _nodes.Clear(); _links.Clear(); }
    }

    public class DiagramPanel : Panel
    {
        public Diagram Diagram { get; internal set; }
        public double Scale { get; set; } = 1.0;
        public Point Position { get; set; }
        public Rect FixedBounds { get; set; } = Rect.Empty;
        public Rect DiagramBounds { get; set; }
        public Rect ViewportBounds => new Rect(Position, new Size(ActualWidth / Scale, ActualHeight / Scale));
        public int AutoScrollTime { get; set; } = 100;
        public int AutoScrollDelay { get; set; } = 1000;
        public bool IsAutoScrolling { get; private set; }
        public virtual void DoAutoScroll(Point modelPnt) { IsAutoScrolling = true; Position = ComputeAutoScrollPosition(TransformModelToView(modelPnt)); }
        public virtual void StopAutoScroll() => IsAutoScrolling = false;
        public static bool IsDoubleClick(MouseButtonEventArgs e) => e != null && e.ClickCount == 2;
        public Thickness AutoScrollRegion { get; set; }
        public Point TransformViewToModel(Point p) => new Point(p.X / Scale + Position.X, p.Y / Scale + Position.Y);
        public Point TransformModelToView(Point p) => new Point((p.X - Position.X) * Scale, (p.Y - Position.Y) * Scale);
        public Rect TransformViewToModel(Rect r) => new Rect(TransformViewToModel(r.TopLeft), TransformViewToModel(r.BottomRight));
        public Rect TransformModelToView(Rect r) => new Rect(TransformModelToView(r.TopLeft), TransformModelToView(r.BottomRight));
        public virtual void CenterPart(Part part) { if (part != null) Position = new Point(part.Bounds.X + part.Bounds.Width / 2 - ActualWidth / Scale / 2, part.Bounds.Y + part.Bounds.Height / 2 - ActualHeight / Scale / 2); }
        public virtual void MakeVisible(Part part, Rect r) { }
        public virtual void ZoomToFit() { }
        protected virtual Point ComputeAutoScrollPosition(Point viewPnt) => Position;
        public T FindElementAt<T>(Point p, Func<Visual, T> navig, Predicate<T> pred, SearchLayers layers) where T : class => FindElementsAt(p, navig, pred, layers).FirstOrDefault();
        public IEnumerable<T> FindElementsAt<T>(Point p, Func<Visual, T> navig, Predicate<T> pred, SearchLayers layers) where T : class
        {
            List<T> found = new List<T>();
            if (Diagram == null) return found;
            Point view = TransformModelToView(p);
            VisualTreeHelper.HitTest(this, null, r => { if (r.VisualHit is Visual v) { T t = navig(v); if (t != null && (pred == null || pred(t)) && !found.Contains(t)) found.Add(t); } return HitTestResultBehavior.Continue; }, new PointHitTestParameters(view));
            return found;
        }
        public event RequestBringIntoViewEventHandler RequestBringIntoView { add => AddHandler(FrameworkElement.RequestBringIntoViewEvent, value); remove => RemoveHandler(FrameworkElement.RequestBringIntoViewEvent, value); }
    }

    public class CommandHandler
    {
        public Diagram Diagram { get; internal set; }
        public virtual bool CanIncreaseZoom(object param) => Diagram?.Panel != null;
        public virtual void IncreaseZoom(object param) { if (Diagram?.Panel != null) Diagram.Panel.Scale *= param is double f ? f : 1.05; }
        public virtual bool CanDecreaseZoom(object param) => Diagram?.Panel != null;
        public virtual void DecreaseZoom(object param) { if (Diagram?.Panel != null) Diagram.Panel.Scale /= param is double f ? f : 1.05; }
        public virtual bool CanSelectAll() => true;
        public virtual void SelectAll() { foreach (Part p in Diagram.Nodes.Cast<Part>().Concat(Diagram.Links)) Diagram.SelectedParts.Add(p); }
        public virtual bool CanDelete() => Diagram.SelectedParts.Count > 0 && !Diagram.IsReadOnly;
        public virtual void Delete()
        {
            DiagramEventArgs e = new DiagramEventArgs(Diagram, null);
            Diagram.RaiseSelectionDeleting(e);
            if (e.Cancel) return;
            foreach (Part p in Diagram.SelectedParts.ToList()) { if (p is Node n) Diagram.Model?.RemoveNode(n.Data); else if (p is Link l) Diagram.Model?.RemoveLink(l.Data); }
            Diagram.SelectedParts.Clear();
        }
        public virtual bool CanCopy() => Diagram.SelectedParts.Count > 0;
        public virtual void Copy() { }
        public virtual bool CanCut() => CanCopy() && CanDelete();
        public virtual void Cut() { Copy(); Delete(); }
        public virtual bool CanPaste() => false;
        public virtual void Paste() { }
        public virtual bool CanUndo() => false;
        public virtual void Undo() { }
        public virtual bool CanRedo() => false;
        public virtual void Redo() { }
    }

    public class LayoutManager
    {
        public Diagram Diagram { get; internal set; }
        public bool Animated { get; set; }
        public virtual void LayoutDiagram() => LayoutDiagram(LayoutInitial.InvalidateIfNodesChanged, true);
        public virtual void LayoutDiagram(LayoutInitial reason, bool immediate) { Diagram?.Layout?.DoLayout(Diagram.Nodes, Diagram.Links); Diagram?.RaiseLayoutCompleted(); }
    }

    public class Diagram : Control
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(nameof(Model), typeof(IDiagramModel), typeof(Diagram), new PropertyMetadata(null, (d, e) => ((Diagram)d).OnModelChanged((IDiagramModel)e.OldValue, (IDiagramModel)e.NewValue)));
        public static readonly DependencyProperty NodeTemplateProperty = DependencyProperty.Register(nameof(NodeTemplate), typeof(DataTemplate), typeof(Diagram));
        public static readonly DependencyProperty LinkTemplateProperty = DependencyProperty.Register(nameof(LinkTemplate), typeof(DataTemplate), typeof(Diagram));
        public static readonly DependencyProperty LayoutProperty = DependencyProperty.Register(nameof(Layout), typeof(IDiagramLayout), typeof(Diagram));
        private PartManager _partManager;
        public Diagram()
        {
            Panel = new DiagramPanel { Diagram = this };
            PartManager = new PartManager();
            CommandHandler = new CommandHandler();
            LayoutManager = new LayoutManager { Diagram = this };
            DraggingTool = new DraggingTool(); LinkingTool = new LinkingTool(); PanningTool = new PanningTool();
            ResizingTool = new ResizingTool(); DragSelectingTool = new DragSelectingTool();
            DefaultTool = CurrentTool = new DiagramTool { Diagram = this };
            Loaded += (s, e) => { if (!_initialLayoutDone) { _initialLayoutDone = true; LayoutManager.LayoutDiagram(); InitialLayoutCompleted?.Invoke(this, new DiagramEventArgs(this, null)); } };
        }
        private bool _initialLayoutDone;
        public IDiagramModel Model { get => (IDiagramModel)GetValue(ModelProperty); set => SetValue(ModelProperty, value); }
        public DataTemplate NodeTemplate { get => (DataTemplate)GetValue(NodeTemplateProperty); set => SetValue(NodeTemplateProperty, value); }
        public DataTemplate LinkTemplate { get => (DataTemplate)GetValue(LinkTemplateProperty); set => SetValue(LinkTemplateProperty, value); }
        public IDiagramLayout Layout { get => (IDiagramLayout)GetValue(LayoutProperty); set => SetValue(LayoutProperty, value); }
        public DiagramPanel Panel { get; set; }
        public PartManager PartManager { get => _partManager; set { _partManager = value; if (value != null) value.Diagram = this; } }
        public CommandHandler CommandHandler { get => _commandHandler; set { _commandHandler = value; if (value != null) value.Diagram = this; } }
        private CommandHandler _commandHandler;
        public void LayoutDiagram() => LayoutManager?.LayoutDiagram();
        public bool IsInTransaction => Model?.IsInTransaction ?? false;
        public bool StartTransaction(string name) => Model?.StartTransaction(name) ?? false;
        public bool CommitTransaction(string name) => Model?.CommitTransaction(name) ?? false;
        public LayoutManager LayoutManager { get; set; }
        public IDiagramTool CurrentTool { get; set; }
        public IDiagramTool DefaultTool { get; set; }
        public DraggingTool DraggingTool { get => _dragging; set => _dragging = Attach(value); }
        public LinkingTool LinkingTool { get => _linking; set => _linking = Attach(value); }
        public PanningTool PanningTool { get => _panning; set => _panning = Attach(value); }
        public ResizingTool ResizingTool { get => _resizing; set => _resizing = Attach(value); }
        public DragSelectingTool DragSelectingTool { get => _dragSel; set => _dragSel = Attach(value); }
        private DraggingTool _dragging; private LinkingTool _linking; private PanningTool _panning; private ResizingTool _resizing; private DragSelectingTool _dragSel;
        private T Attach<T>(T tool) where T : DiagramTool { if (tool != null) tool.Diagram = this; return tool; }
        public IEnumerable<Node> Nodes => PartManager?.Nodes ?? Enumerable.Empty<Node>();
        public IEnumerable<Link> Links => PartManager?.Links ?? Enumerable.Empty<Link>();
        public ObservableCollection<Part> SelectedParts { get; } = new ObservableCollection<Part>();
        public Part SelectedPart => SelectedParts.FirstOrDefault();
        public Node SelectedNode { get => SelectedParts.OfType<Node>().FirstOrDefault(); set => Select(value); }
        public Link SelectedLink { get => SelectedParts.OfType<Link>().FirstOrDefault(); set => Select(value); }
        public Point LastMousePointInModel { get; set; }
        public Point FirstMousePointInModel { get; set; }
        public Point InitialPosition { get; set; }
        public object InitialCenteredNodeData { get; set; }
        public bool AllowDragOut { get; set; }
        public bool AllowScroll { get; set; } = true;
        public bool AllowZoom { get; set; } = true;
        public bool AllowLink { get; set; } = true;
        public bool AllowSelect { get; set; } = true;
        public bool AllowDelete { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowCopy { get; set; } = true;
        public bool AllowEdit { get; set; } = true;
        public bool IsReadOnly { get; set; }
        public virtual void Select(Part part) { SelectedParts.Clear(); if (part != null) { part.IsSelected = true; SelectedParts.Add(part); } }
        protected virtual void OnModelChanged(IDiagramModel oldModel, IDiagramModel newModel)
        {
            if (oldModel != null) oldModel.Changed -= ModelChangedHandler;
            PartManager?.ClearAll();
            if (newModel == null) return;
            newModel.Changed += ModelChangedHandler;
            foreach (object n in newModel.NodesSource ?? Array.Empty<object>()) PartManager.AddNodeForData(n, newModel);
            foreach (object l in newModel.LinksSource ?? Array.Empty<object>()) AddLink(l, newModel);
        }
        private void AddLink(object data, IDiagramModel model)
        {
            Link link = PartManager.AddLinkForData(data, model);
            link.FromNode = PartManager.FindNodeForData(model.GetFromNodeForLink(data), model);
            link.ToNode = PartManager.FindNodeForData(model.GetToNodeForLink(data), model);
        }
        private void ModelChangedHandler(object sender, ModelChangedEventArgs e)
        {
            IDiagramModel m = (IDiagramModel)sender;
            switch (e.Change)
            {
                case ModelChange.AddedNodeData: PartManager.AddNodeForData(e.Data, m); break;
                case ModelChange.RemovedNodeData: PartManager.RemoveNodeForData(e.Data, m); break;
                case ModelChange.AddedLinkData: AddLink(e.Data, m); break;
                case ModelChange.RemovedLinkData: PartManager.RemoveLinkForData(e.Data, m); break;
            }
        }
        internal void RaiseLayoutCompleted() => LayoutCompleted?.Invoke(this, new DiagramEventArgs(this, null));
        internal void RaiseSelectionDeleting(DiagramEventArgs e) => SelectionDeleting?.Invoke(this, e);
        public void RaiseLinkDrawn(Link link) => LinkDrawn?.Invoke(this, new DiagramEventArgs(this, link));
        public void RaiseSelectionMoved() => SelectionMoved?.Invoke(this, new DiagramEventArgs(this, null));
        public void RaiseNodeResized(Node node) => NodeResized?.Invoke(this, new DiagramEventArgs(this, node));
        public override void OnApplyTemplate() { base.OnApplyTemplate(); TemplateApplied?.Invoke(this, new DiagramEventArgs(this, null)); }
        public event EventHandler<DiagramEventArgs> LinkDrawn, SelectionMoved, SelectionDeleting, SelectionDeleted, NodeResized, LayoutCompleted, InitialLayoutCompleted, TemplateApplied, ClipboardPasted, SelectionCopied, NodeCreated, LinkRelinked;
        public event SelectionChangedEventHandler SelectionChanged;
    }

    public class Overview : Diagram
    {
        public static readonly DependencyProperty ObservedProperty = DependencyProperty.Register(nameof(Observed), typeof(Diagram), typeof(Overview));
        public Diagram Observed { get => (Diagram)GetValue(ObservedProperty); set => SetValue(ObservedProperty, value); }
        public bool UsesObservedTemplates { get; set; } = true;
    }
}

namespace Northwoods.GoXam.Model
{
    public enum ModelChange { Property, AddedLink, AddedNodeData, RemovedNodeData, ChangedNodeKey, AddedLinkData, RemovedLinkData, ChangedLinkFromPort, ChangedLinkToPort, StartedTransaction, CommittedTransaction, RolledBackTransaction, ChangedNodesSource, ChangedLinksSource, InvalidateRelationships }

    public class ModelChangedEventArgs : PropertyChangedEventArgs
    {
        public ModelChangedEventArgs() : base("") { }
        public ModelChangedEventArgs(string propertyName, object data, object oldValue, object newValue) : base(propertyName) { Data = data; OldValue = oldValue; NewValue = newValue; }
        public ModelChange Change { get; set; }
        public IDiagramModel Model { get; set; }
        public object Data { get; set; }
        public object OldValue { get; set; }
        public object NewValue { get; set; }
    }

    public interface IDiagramModel
    {
        IEnumerable NodesSource { get; set; }
        IEnumerable LinksSource { get; set; }
        bool Modifiable { get; set; }
        bool IsModified { get; set; }
        string Name { get; set; }
        bool IsInTransaction { get; }
        bool StartTransaction(string name);
        bool CommitTransaction(string name);
        bool RollbackTransaction();
        void AddNode(object nodedata);
        void RemoveNode(object nodedata);
        void RemoveLink(object linkdata);
        object GetFromNodeForLink(object linkdata);
        object GetToNodeForLink(object linkdata);
        event EventHandler<ModelChangedEventArgs> Changed;
    }

    public abstract class ModelDataBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string pname, object oldval, object newval) => PropertyChanged?.Invoke(this, new ModelChangedEventArgs(pname, this, oldval, newval));
        protected void RaisePropertyChanged(string pname) => RaisePropertyChanged(pname, null, null);
    }

    public class GraphLinksModelNodeData<NodeKey> : ModelDataBase
    {
        private NodeKey _key; private Point _location; private string _text, _category; private bool _isSubGraph, _isExpanded = true; private NodeKey _subGraphKey;
        public NodeKey Key { get => _key; set { NodeKey old = _key; if (Equals(old, value)) return; _key = value; RaisePropertyChanged(nameof(Key), old, value); } }
        public Point Location { get => _location; set { Point old = _location; if (old == value) return; _location = value; RaisePropertyChanged(nameof(Location), old, value); } }
        public string Text { get => _text; set { string old = _text; if (old == value) return; _text = value; RaisePropertyChanged(nameof(Text), old, value); } }
        public string Category { get => _category; set { string old = _category; if (old == value) return; _category = value; RaisePropertyChanged(nameof(Category), old, value); } }
        public bool IsSubGraph { get => _isSubGraph; set { bool old = _isSubGraph; if (old == value) return; _isSubGraph = value; RaisePropertyChanged(nameof(IsSubGraph), old, value); } }
        public bool IsSubGraphExpanded { get => _isExpanded; set { bool old = _isExpanded; if (old == value) return; _isExpanded = value; RaisePropertyChanged(nameof(IsSubGraphExpanded), old, value); } }
        public NodeKey SubGraphKey { get => _subGraphKey; set { NodeKey old = _subGraphKey; if (Equals(old, value)) return; _subGraphKey = value; RaisePropertyChanged(nameof(SubGraphKey), old, value); } }
    }

    public class GraphLinksModelLinkData<NodeKey, PortKey> : ModelDataBase
    {
        private NodeKey _from, _to; private PortKey _fromPort, _toPort; private string _text, _category;
        public NodeKey From { get => _from; set { NodeKey old = _from; if (Equals(old, value)) return; _from = value; RaisePropertyChanged(nameof(From), old, value); } }
        public NodeKey To { get => _to; set { NodeKey old = _to; if (Equals(old, value)) return; _to = value; RaisePropertyChanged(nameof(To), old, value); } }
        public PortKey FromPort { get => _fromPort; set { PortKey old = _fromPort; if (Equals(old, value)) return; _fromPort = value; RaisePropertyChanged(nameof(FromPort), old, value); } }
        public PortKey ToPort { get => _toPort; set { PortKey old = _toPort; if (Equals(old, value)) return; _toPort = value; RaisePropertyChanged(nameof(ToPort), old, value); } }
        public string Text { get => _text; set { string old = _text; if (old == value) return; _text = value; RaisePropertyChanged(nameof(Text), old, value); } }
        public string Category { get => _category; set { string old = _category; if (old == value) return; _category = value; RaisePropertyChanged(nameof(Category), old, value); } }
        public PointCollection Points { get; set; }
    }

    public class GraphLinksModel<NodeType, NodeKey, PortKey, LinkType> : IDiagramModel
        where NodeType : GraphLinksModelNodeData<NodeKey> where LinkType : GraphLinksModelLinkData<NodeKey, PortKey>
    {
        private IEnumerable _nodes = new ObservableCollection<NodeType>();
        private IEnumerable _links = new ObservableCollection<LinkType>();
        public IEnumerable NodesSource { get => _nodes; set { _nodes = value ?? new ObservableCollection<NodeType>(); Raise(ModelChange.ChangedNodesSource, null); } }
        public IEnumerable LinksSource { get => _links; set { _links = value ?? new ObservableCollection<LinkType>(); Raise(ModelChange.ChangedLinksSource, null); } }
        public IEnumerable<NodeType> Nodes => _nodes.Cast<NodeType>();
        public IEnumerable<LinkType> Links => _links.Cast<LinkType>();
        public bool Modifiable { get; set; } = true;
        public bool IsModified { get; set; }
        public string Name { get; set; }
        public string DataFormat { get; set; }
        public bool SkipsUndoManager { get; set; }
        private int _tx;
        public virtual bool StartTransaction(string name) { _tx++; Raise(ModelChange.StartedTransaction, name); return true; }
        public virtual bool CommitTransaction(string name) { if (_tx > 0) _tx--; Raise(ModelChange.CommittedTransaction, name); return true; }
        public virtual bool RollbackTransaction() { if (_tx > 0) _tx--; Raise(ModelChange.RolledBackTransaction, null); return true; }
        public bool IsInTransaction => _tx > 0;
        private IList NodeList => _nodes as IList ?? throw new InvalidOperationException("NodesSource is not modifiable");
        private IList LinkList => _links as IList ?? throw new InvalidOperationException("LinksSource is not modifiable");
        public virtual void AddNode(NodeType nodedata) { if (nodedata == null || NodeList.Contains(nodedata)) return; NodeList.Add(nodedata); IsModified = true; Raise(ModelChange.AddedNodeData, nodedata); }
        public virtual void RemoveNode(NodeType nodedata)
        {
            if (nodedata == null || !NodeList.Contains(nodedata)) return;
            foreach (LinkType l in GetLinksForNode(nodedata).ToList()) RemoveLink(l);
            NodeList.Remove(nodedata); IsModified = true; Raise(ModelChange.RemovedNodeData, nodedata);
        }
        public virtual void AddLink(LinkType linkdata) { if (linkdata == null || LinkList.Contains(linkdata)) return; LinkList.Add(linkdata); IsModified = true; Raise(ModelChange.AddedLinkData, linkdata); }
        public virtual LinkType AddLink(NodeType fromdata, PortKey fromport, NodeType todata, PortKey toport)
        {
            LinkType l = Activator.CreateInstance<LinkType>();
            l.From = fromdata.Key; l.FromPort = fromport; l.To = todata.Key; l.ToPort = toport;
            AddLink(l); return l;
        }
        public virtual void RemoveLink(LinkType linkdata) { if (linkdata == null || !LinkList.Contains(linkdata)) return; LinkList.Remove(linkdata); IsModified = true; Raise(ModelChange.RemovedLinkData, linkdata); }
        public virtual NodeType FindNodeByKey(NodeKey key) => Nodes.FirstOrDefault(n => Equals(n.Key, key));
        public virtual bool IsNodeData(object data) => data is NodeType;
        public virtual bool IsLinkData(object data) => data is LinkType;
        public virtual NodeType GetFromNodeForLink(LinkType l) => l == null ? null : FindNodeByKey(l.From);
        public virtual NodeType GetToNodeForLink(LinkType l) => l == null ? null : FindNodeByKey(l.To);
        public IEnumerable<LinkType> GetLinksForNode(NodeType n) => Links.Where(l => Equals(l.From, n.Key) || Equals(l.To, n.Key)).ToList();
        public virtual void Clear() { foreach (LinkType l in Links.ToList()) RemoveLink(l); foreach (NodeType n in Nodes.ToList()) RemoveNode(n); }
        protected void Raise(ModelChange change, object data) => OnChanged(new ModelChangedEventArgs { Change = change, Data = data, Model = this });
        protected virtual void OnChanged(ModelChangedEventArgs e) => Changed?.Invoke(this, e);
        public event EventHandler<ModelChangedEventArgs> Changed;
        void IDiagramModel.AddNode(object nodedata) => AddNode((NodeType)nodedata);
        void IDiagramModel.RemoveNode(object nodedata) { if (nodedata is NodeType n) RemoveNode(n); }
        void IDiagramModel.RemoveLink(object linkdata) { if (linkdata is LinkType l) RemoveLink(l); }
        object IDiagramModel.GetFromNodeForLink(object linkdata) => GetFromNodeForLink(linkdata as LinkType);
        object IDiagramModel.GetToNodeForLink(object linkdata) => GetToNodeForLink(linkdata as LinkType);
    }
}

namespace Northwoods.GoXam.Tool
{
    public interface IDiagramTool
    {
        Diagram Diagram { get; set; }
        bool Active { get; set; }
        bool CanStart();
        void DoStart();
        void DoStop();
        void DoActivate();
        void DoDeactivate();
        void DoMouseDown();
        void DoMouseMove();
        void DoMouseUp();
        void DoCancel();
    }

    public class DiagramTool : FrameworkElement, IDiagramTool
    {
        public Diagram Diagram { get; set; }
        public bool Active { get; set; }
        public virtual bool CanStart() => Diagram != null;
        public virtual void DoStart() { }
        public virtual void DoStop() { }
        public virtual void DoActivate() => Active = true;
        public virtual void DoDeactivate() => Active = false;
        public virtual void DoMouseDown() { }
        public virtual void DoMouseMove() { }
        public virtual void DoMouseUp() { }
        public virtual void DoMouseWheel() { }
        public virtual void DoKeyDown(KeyEventArgs e) { }
        public virtual void DoCancel() => StopTool();
        public virtual void StopTool() { if (Diagram != null && Diagram.CurrentTool == this) Diagram.CurrentTool = Diagram.DefaultTool; }
        public virtual bool IsBeyondDragSize() => false;
        protected virtual bool IsControlKeyDown() => (Keyboard.Modifiers & ModifierKeys.Control) != 0;
        protected virtual bool IsShiftKeyDown() => (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
        public string TransactionResult { get; set; }
        public bool StartTransaction(string name) => Diagram?.Model?.StartTransaction(name) ?? false;
        public bool StopTransaction() => TransactionResult != null ? (Diagram?.Model?.CommitTransaction(TransactionResult) ?? false) : (Diagram?.Model?.RollbackTransaction() ?? false);
    }
    public class DraggingTool : DiagramTool
    {
        public bool IsRealtime { get; set; } = true;
        public bool DropOntoEnabled { get; set; }
        public Dictionary<Part, Point> DraggedParts { get; set; }
        public virtual void DoDragEnter(DragEventArgs e) { }
        public virtual void DoDragOver(DragEventArgs e) { }
        public virtual void DoDragLeave(DragEventArgs e) { }
        public virtual void DoDrop(DragEventArgs e) { }
    }
    public class LinkingBaseTool : DiagramTool
    {
        public FrameworkElement StartElement { get; set; }
        public Node OriginalFromNode { get; set; }
        public FrameworkElement OriginalFromPort { get; set; }
        public Node OriginalToNode { get; set; }
        public FrameworkElement OriginalToPort { get; set; }
        public Link TemporaryLink { get; set; }
        public Node TemporaryFromNode { get; set; }
        public Node TemporaryToNode { get; set; }
        public bool Forwards { get; set; } = true;
        public virtual bool IsValidFrom(Node fromNode, FrameworkElement fromPort) => fromNode != null;
        public virtual bool IsValidTo(Node toNode, FrameworkElement toPort) => toNode != null;
        public virtual bool IsValidLink(Node fromNode, FrameworkElement fromPort, Node toNode, FrameworkElement toPort) => IsValidFrom(fromNode, fromPort) && IsValidTo(toNode, toPort);
        public virtual FrameworkElement FindLinkablePort(FrameworkElement elt, bool toEnd) => elt;
        protected virtual FrameworkElement FindLinkablePort() => StartElement;
        public virtual FrameworkElement FindTargetPort(bool toEnd) => null;
        protected virtual Link CreateTemporaryLink() => new Link();
    }
    public class LinkingTool : LinkingBaseTool { }
    public class PanningTool : DiagramTool { }
    public class DragSelectingTool : DiagramTool
    {
        public virtual void SelectInRect(Rect r) { if (Diagram == null) return; foreach (Part p in Diagram.Nodes) if (r.Contains(p.Bounds)) { p.IsSelected = true; Diagram.SelectedParts.Add(p); } }
        public bool Include { get; set; }
    }
    public class ResizingTool : DiagramTool
    {
        public FrameworkElement AdornedElement { get; set; }
        public Node AdornedNode { get; set; }
        public Spot DraggedSpot { get; set; }
        public Rect OriginalBounds { get; set; }
        protected virtual Rect ComputeResize(Point newPoint, Spot spot, Size min, Size max, bool constrainedResize)
        {
            Rect r = OriginalBounds;
            double l = r.Left, t = r.Top, rt = r.Right, b = r.Bottom;
            if (spot.X == 0) l = Math.Min(newPoint.X, rt - min.Width); else if (spot.X == 1) rt = Math.Max(newPoint.X, l + min.Width);
            if (spot.Y == 0) t = Math.Min(newPoint.Y, b - min.Height); else if (spot.Y == 1) b = Math.Max(newPoint.Y, t + min.Height);
            return new Rect(l, t, Math.Min(rt - l, max.Width), Math.Min(b - t, max.Height));
        }
    }
}

namespace Northwoods.GoXam.Layout
{
    public enum LayoutInitial { None, InvalidateAll, InvalidateIfNodesChanged, ValidateAll }
    [Flags] public enum LayeredDigraphPack { None = 0, Expand = 1, Straighten = 2, Median = 4, AlignAll = 8, AspectRatio = 16, All = 31 }
    public enum LayeredDigraphInitIndices { Naive, DepthFirstOut, DepthFirstIn }

    public interface IDiagramLayout
    {
        Diagram Diagram { get; set; }
        void DoLayout(IEnumerable<Node> nodes, IEnumerable<Link> links);
    }
    public class DiagramLayout : FrameworkElement, IDiagramLayout
    {
        public Diagram Diagram { get; set; }
        public bool SetsPortSpots { get; set; }
        public string Id { get; set; }
        public virtual void DoLayout(IEnumerable<Node> nodes, IEnumerable<Link> links) { }
        public virtual void InvalidateLayout() { }
    }
    public class ForceDirectedLayout : DiagramLayout { }
    public class LayeredDigraphLayout : DiagramLayout
    {
        public double ColumnSpacing { get; set; }
        public double LayerSpacing { get; set; }
        public LayeredDigraphPack PackOption { get; set; }
        public LayeredDigraphInitIndices InitializeOption { get; set; }
        public double Direction { get; set; }
    }
}

namespace Northwoods.GoXam.Parts
{
    // The product names this namespace in a using line only.
    internal static class PartsNamespace { }
}

namespace Northwoods.GoXam.Visitor
{
    // The product names this namespace in a using line only.
    internal static class VisitorNamespace { }
}
