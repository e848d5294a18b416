// Stand-in for Northwoods Go (WinForms diagram objects and view), written from the calls this product makes; not the vendor's code.
#pragma warning disable WFO1000
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public enum GoPortStyle { None, Object, Ellipse, Triangle, Rectangle, Diamond, Plus, Times, PlusTimes, RightArrow, LeftArrow, Arrow }
    public enum GoCollapsibleHandleStyle { None, PlusMinus, TriangleRight, TriangleUp, Box }
    public enum GoInputState { Start, Continue, Finish, Cancel }
    public enum GoStrokeStyle { Line, Bezier, RoundedLine, RoundedLineWithJumpOvers, LineWithJumpOvers }
    public enum GoStrokeArrowheadStyle { Polygon, Circle, Cross, Slash, BackSlash, Line, SolidRightArrow, Backward }
    public enum GoFigure { None, Rectangle, RoundedRectangle, Ellipse, Triangle, Diamond }
    public enum GoViewSheetStyle { None, Sheet, WholeSheet, SheetWidth, SheetHeight }

    public interface IGoCollection : IEnumerable<GoObject>
    {
        int Count { get; }
        bool IsEmpty { get; }
        void Add(GoObject obj);
        void Remove(GoObject obj);
        bool Contains(GoObject obj);
        void Clear();
        GoObject[] CopyArray();
    }
    public interface IGoGraphPart { GoObject GoObject { get; set; } object UserObject { get; set; } int UserFlags { get; set; } }
    public interface IGoPort : IGoGraphPart
    {
        IGoNode Node { get; }
        IEnumerable<IGoLink> Links { get; }
        int LinksCount { get; }
        IEnumerable<IGoLink> SourceLinks { get; }
        IEnumerable<IGoLink> DestinationLinks { get; }
        int SourceLinksCount { get; }
        int DestinationLinksCount { get; }
        bool ContainsLink(IGoLink l);
        IGoLink[] CopyLinksArray();
        void ClearLinks();
        bool CanLinkFrom();
        bool CanLinkTo();
        bool IsValidLink(IGoPort toPort);
        void AddSourceLink(IGoLink l);
        void AddDestinationLink(IGoLink l);
        void RemoveLink(IGoLink l);
        void OnLinkChanged(IGoLink l, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect);
    }
    public interface IGoLink : IGoGraphPart
    {
        IGoPort FromPort { get; set; }
        IGoPort ToPort { get; set; }
        IGoNode FromNode { get; }
        IGoNode ToNode { get; }
        void Unlink();
        IGoNode GetOtherNode(IGoNode n);
        IGoPort GetOtherPort(IGoPort p);
    }
    public interface IGoNode : IGoGraphPart
    {
        IEnumerable<IGoNode> Sources { get; }
        IEnumerable<IGoNode> Destinations { get; }
        IEnumerable<IGoNode> Nodes { get; }
        IEnumerable<IGoLink> Links { get; }
        IEnumerable<IGoLink> SourceLinks { get; }
        IEnumerable<IGoLink> DestinationLinks { get; }
        IEnumerable<IGoPort> Ports { get; }
    }
    public interface IGoCollapsible { bool Collapsible { get; set; } bool IsExpanded { get; } void Collapse(); void Expand(); }
    public interface IGoLabeledNode { GoText Label { get; } string Text { get; set; } }
    public interface IGoTool
    {
        GoView View { get; set; }
        bool CanStart();
        void Start();
        void Stop();
        void DoMouseDown();
        void DoMouseMove();
        void DoMouseUp();
        void DoMouseWheel();
        void DoMouseHover();
        void DoCancelMouse();
        void DoKeyDown();
    }

    public class GoObject
    {
        public const int ChangedBounds = 1001, ChangedVisible = 1003, ChangedSelectable = 1004, ChangedDeletable = 1008;
        public const int LastChangedHint = 10000;
        public const int NoSpot = 0, TopLeft = 2, TopRight = 4, BottomRight = 8, BottomLeft = 16, MiddleTop = 32, MiddleRight = 64, MiddleBottom = 128, MiddleLeft = 256, Middle = 1, TopCenter = 32, BottomCenter = 128, LeftCenter = 256, RightCenter = 64;
        public static readonly RectangleF NullRect = new RectangleF(float.NaN, float.NaN, float.NaN, float.NaN);
        private RectangleF _bounds;
        public virtual RectangleF Bounds
        {
            get => _bounds;
            set { RectangleF old = _bounds; if (old == value) return; _bounds = value; OnBoundsChanged(old); Changed(ChangedBounds, 0, null, old, 0, null, value); Parent?.ChildBoundsChanged(this); }
        }
        internal void SetBoundsQuietly(RectangleF r) => _bounds = r;
        internal virtual void OnBoundsChanged(RectangleF old) { }
        public bool Initializing { get; set; }
        public GoGroup Parent { get; internal set; }
        public GoDocument Document => Layer?.Document ?? Parent?.Document ?? _doc;
        internal GoDocument _doc;
        public GoLayer Layer { get; internal set; }
        public GoView View { get; internal set; }
        public virtual bool IsInDocument => Document != null;
        public virtual bool IsInView => View != null;
        public virtual bool IsTopLevel => Parent == null;
        public GoObject TopLevelObject { get { GoObject o = this; while (o.Parent != null) o = o.Parent; return o; } }
        public GoObject ParentNode { get { for (GoObject o = this; o != null; o = o.Parent) if (o is IGoNode) return o; return null; } }
        public virtual PointF Position { get => _bounds.Location; set => Bounds = new RectangleF(value, _bounds.Size); }
        public virtual PointF Location { get => Position; set => Position = value; }
        public virtual SizeF Size { get => _bounds.Size; set => Bounds = new RectangleF(_bounds.Location, value); }
        public virtual float Left { get => _bounds.X; set => Position = new PointF(value, _bounds.Y); }
        public virtual float Top { get => _bounds.Y; set => Position = new PointF(_bounds.X, value); }
        public virtual float Right { get => _bounds.Right; set => Left = value - _bounds.Width; }
        public virtual float Bottom { get => _bounds.Bottom; set => Top = value - _bounds.Height; }
        public virtual float Width { get => _bounds.Width; set => Size = new SizeF(value, _bounds.Height); }
        public virtual float Height { get => _bounds.Height; set => Size = new SizeF(_bounds.Width, value); }
        public virtual PointF Center { get => new PointF(_bounds.X + _bounds.Width / 2, _bounds.Y + _bounds.Height / 2); set => Position = new PointF(value.X - _bounds.Width / 2, value.Y - _bounds.Height / 2); }
        public virtual RectangleF SelectionObjectBounds => Bounds;
        public virtual GoObject SelectionObject => this;
        public virtual bool Visible { get; set; } = true;
        public virtual bool Printable { get; set; } = true;
        public virtual bool Selectable { get; set; } = true;
        public virtual bool Deletable { get; set; } = true;
        public virtual bool Copyable { get; set; } = true;
        public virtual bool Movable { get; set; } = true;
        public virtual bool Resizable { get; set; } = true;
        public virtual bool Reshapable { get; set; } = true;
        public virtual bool Editable { get; set; } = true;
        public virtual bool AutoRescales { get; set; } = true;
        public virtual bool ResizesRealtime { get; set; }
        public virtual bool Shadowed { get; set; }
        public virtual bool DragsNode { get; set; }
        public virtual bool SuspendsUpdates { get; set; }
        public virtual bool CanView() => Visible;
        public virtual bool CanPrint() => Printable;
        public virtual bool CanSelect() => Selectable;
        public virtual bool CanDelete() => Deletable;
        public virtual bool CanCopy() => Copyable;
        public virtual bool CanMove() => Movable;
        public virtual bool CanResize() => Resizable;
        public virtual bool CanReshape() => Reshapable;
        public virtual bool CanEdit() => Editable;
        public bool IsChildOf(GoObject o) { for (GoGroup p = Parent; p != null; p = p.Parent) if (p == o) return true; return false; }
        public virtual bool ContainsPoint(PointF p) => Bounds.Contains(p);
        public virtual PointF GetSpotLocation(int spot)
        {
            RectangleF r = Bounds;
            switch (spot)
            {
                case TopLeft: return r.Location;
                case TopRight: return new PointF(r.Right, r.Top);
                case BottomRight: return new PointF(r.Right, r.Bottom);
                case BottomLeft: return new PointF(r.Left, r.Bottom);
                case MiddleTop: return new PointF(r.X + r.Width / 2, r.Top);
                case MiddleRight: return new PointF(r.Right, r.Y + r.Height / 2);
                case MiddleBottom: return new PointF(r.X + r.Width / 2, r.Bottom);
                case MiddleLeft: return new PointF(r.Left, r.Y + r.Height / 2);
                default: return Center;
            }
        }
        public virtual void SetSpotLocation(int spot, PointF p) { PointF s = GetSpotLocation(spot); Position = new PointF(Position.X + p.X - s.X, Position.Y + p.Y - s.Y); }
        public virtual void SetSpotLocation(int spot, GoObject obj, int otherSpot) => SetSpotLocation(spot, obj.GetSpotLocation(otherSpot));
        public virtual void SetSpotLocation(int spot, GoObject obj, int otherSpot, float dx, float dy) { PointF p = obj.GetSpotLocation(otherSpot); SetSpotLocation(spot, new PointF(p.X + dx, p.Y + dy)); }
        protected virtual RectangleF ComputeBounds() => Bounds;
        public virtual void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect) { if (_observers != null) foreach (GoObject o in _observers.ToArray()) o.OnObservedChanged(this, subhint, oldI, oldVal, oldRect, newI, newVal, newRect); if (!SuspendsUpdates) Document?.RaiseChanged(GoLayer.ChangedObject, subhint, this, oldI, oldVal, oldRect, newI, newVal, newRect); }
        public virtual void ChangeValue(GoChangedEventArgs e, bool undo) { }
        public virtual void InvalidateViews() { }
        public virtual void Remove() { if (Parent != null) Parent.Remove(this); else Layer?.Remove(this); }
        public virtual void Paint(Graphics g, GoView view) { }
        public virtual string GetToolTip(GoView view) => null;
        public virtual bool OnSingleClick(GoInputEventArgs evt, GoView view) => false;
        public virtual bool OnDoubleClick(GoInputEventArgs evt, GoView view) => false;
        public virtual bool OnContextClick(GoInputEventArgs evt, GoView view) => false;
        public virtual bool OnMouseOver(GoInputEventArgs evt, GoView view) => false;
        public virtual bool OnHover(GoInputEventArgs evt, GoView view) => false;
        public virtual bool OnEnterLeave(GoObject from, GoObject to, GoView view) => false;
        public virtual bool OnSelectionDropped(GoObjectEventArgs evt, GoView view) => false;
        public virtual bool OnSelectionDropReject(GoObjectEventArgs evt, GoView view) => false;
        public virtual void OnGotSelection(GoSelection sel) { }
        public virtual void OnLostSelection(GoSelection sel) { }
        public virtual void AddSelectionHandles(GoSelection sel, GoObject selectedObj) { }
        public virtual void RemoveSelectionHandles(GoSelection sel) { }
        public virtual void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max) { }
        public virtual GoObject CopyObject(GoCopyDictionary env) { GoObject c = (GoObject)MemberwiseClone(); c.Parent = null; c.Layer = null; c.View = null; c._observers = null; env[this] = c; return c; }
        public virtual GoObject Copy() => CopyObject(new GoCopyDictionary());
        public object UserObject { get; set; }
        public virtual int UserFlags { get; set; }
        public virtual bool SkipsUndoManager { get; set; }
        public virtual bool InvalidBounds { get; set; }
        public virtual GoObject DraggingObject => this;
        public void Suspend() => SuspendsUpdates = true;
        public void Resume() => SuspendsUpdates = false;
        private List<GoObject> _observers;
        public void AddObserver(GoObject obs) { (_observers ??= new List<GoObject>()).Add(obs); }
        public void RemoveObserver(GoObject obs) => _observers?.Remove(obs);
        protected virtual void OnObservedChanged(GoObject observed, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect) { }
        protected static RectangleF MakeRect(float x) => new RectangleF(x, 0, 0, 0);
        protected static RectangleF MakeRect(PointF p) => new RectangleF(p, SizeF.Empty);
        protected static RectangleF MakeRect(SizeF s) => new RectangleF(PointF.Empty, s);
        public virtual RectangleF ComputeResize(RectangleF origRect, PointF newPoint, int handle, SizeF min, SizeF max, bool reshape)
        {
            float l = origRect.Left, t = origRect.Top, r = origRect.Right, b = origRect.Bottom;
            if (handle == TopLeft || handle == MiddleLeft || handle == BottomLeft) l = Math.Min(newPoint.X, r - min.Width);
            if (handle == TopRight || handle == MiddleRight || handle == BottomRight) r = Math.Max(newPoint.X, l + min.Width);
            if (handle == TopLeft || handle == MiddleTop || handle == TopRight) t = Math.Min(newPoint.Y, b - min.Height);
            if (handle == BottomLeft || handle == MiddleBottom || handle == BottomRight) b = Math.Max(newPoint.Y, t + min.Height);
            return new RectangleF(l, t, Math.Min(r - l, max.Width), Math.Min(b - t, max.Height));
        }
        public virtual void OnLayerChanged(GoLayer oldLayer, GoLayer newLayer, GoObject mainObj) { }
    }

    public class GoCopyDictionary : Dictionary<GoObject, GoObject>
    {
        public GoDocument DestinationDocument { get; set; }
        public GoObject Copy(GoObject o) => o?.CopyObject(this);
        internal T Map<T>(T o) where T : GoObject => o != null && TryGetValue(o, out GoObject c) ? c as T : null;
    }

    public class GoCollection : IGoCollection
    {
        protected readonly List<GoObject> Items = new List<GoObject>();
        public virtual int Count => Items.Count;
        public virtual bool IsEmpty => Items.Count == 0;
        public virtual void Add(GoObject obj) { if (obj != null && !Items.Contains(obj)) Items.Add(obj); }
        public virtual void Remove(GoObject obj) => Items.Remove(obj);
        public virtual bool Contains(GoObject obj) => Items.Contains(obj);
        public virtual void Clear() => Items.Clear();
        public virtual GoObject[] CopyArray() => Items.ToArray();
        public void AddRange(IEnumerable<GoObject> objs) { foreach (GoObject o in objs) Add(o); }
        public IEnumerator<GoObject> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GoSelection : GoCollection
    {
        public GoSelection(GoView view) { View = view; }
        public GoView View { get; }
        public GoObject Primary => Items.Count > 0 ? Items[0] : null;
        public GoObject First => Primary;
        public override void Add(GoObject obj) { if (obj == null || Contains(obj)) return; base.Add(obj); obj.OnGotSelection(this); }
        public override void Remove(GoObject obj) { if (!Contains(obj)) return; base.Remove(obj); obj.OnLostSelection(this); }
        public override void Clear() { foreach (GoObject o in CopyArray()) Remove(o); }
        public virtual GoObject Select(GoObject obj) { Clear(); Add(obj); return obj; }
        public virtual void Toggle(GoObject obj) { if (Contains(obj)) Remove(obj); else Add(obj); }
    }

    public class GoGroup : GoObject, IEnumerable<GoObject>
    {
        private List<GoObject> _children = new List<GoObject>();
        public virtual int Count => _children.Count;
        public GoObject this[int i] { get => _children[i]; set { GoObject old = _children[i]; if (old == value) return; old.Parent = null; value.Parent?.Remove(value); value.Parent = this; _children[i] = value; } }
        public virtual void Add(GoObject obj) { if (obj == null || _children.Contains(obj)) return; obj.Parent?.Remove(obj); obj.Parent = this; _children.Add(obj); ChildBoundsChanged(obj); }
        private bool _moving, _laying;
        // Moving the group moves its children by the same offset; a child's change lays the group out again once and refits its bounds.
        internal override void OnBoundsChanged(RectangleF old)
        {
            SizeF d = new SizeF(Bounds.X - old.X, Bounds.Y - old.Y);
            if (d.IsEmpty || _children.Count == 0) return;
            _moving = true;
            try { foreach (GoObject c in _children) c.Position = new PointF(c.Left + d.Width, c.Top + d.Height); }
            finally { _moving = false; }
        }
        internal void ChildBoundsChanged(GoObject child)
        {
            if (_moving || _laying) return;
            _laying = true;
            try { if (!Initializing) LayoutChildren(child); SetBoundsQuietly(ComputeBounds()); InvalidBounds = false; }
            finally { _laying = false; }
            Parent?.ChildBoundsChanged(this);
        }
        public virtual void Insert(int index, GoObject obj) { if (obj == null) return; obj.Parent?.Remove(obj); obj.Parent = this; _children.Insert(Math.Min(index, _children.Count), obj); }
        public virtual bool Remove(GoObject obj) { if (!_children.Remove(obj)) return false; obj.Parent = null; return true; }
        public virtual void Clear() { foreach (GoObject o in _children.ToArray()) Remove(o); }
        public bool Contains(GoObject obj) => _children.Contains(obj);
        public int IndexOf(GoObject obj) => _children.IndexOf(obj);
        public virtual GoObject[] CopyArray() => _children.ToArray();
        public IEnumerator<GoObject> GetEnumerator() => _children.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public GoObject First => _children.Count > 0 ? _children[0] : null;
        public GoObject Last => _children.Count > 0 ? _children[_children.Count - 1] : null;
        private Dictionary<string, GoObject> _names;
        public virtual void AddChildName(string name, GoObject child) { (_names ??= new Dictionary<string, GoObject>())[name] = child; }
        public virtual GoObject FindChild(string name) => _names != null && _names.TryGetValue(name, out GoObject o) && o.Parent == this ? o : null;
        public virtual bool PickableBackground { get; set; }
        internal T SetPart<T>(T old, T value) where T : GoObject { if (old == value) return value; if (old != null) Remove(old); if (value != null) Add(value); return value; }
        public GoGroupEnumerator Backwards => new GoGroupEnumerator(Enumerable.Reverse(_children).ToList());
        public virtual void LayoutChildren(GoObject childchanged) { }
        protected override RectangleF ComputeBounds()
        {
            RectangleF r = RectangleF.Empty; bool first = true;
            foreach (GoObject o in _children) { if (!o.Visible) continue; r = first ? o.Bounds : RectangleF.Union(r, o.Bounds); first = false; }
            return first ? Bounds : r;
        }
        protected virtual void CopyChildren(GoGroup newgroup, GoCopyDictionary env) { foreach (GoObject o in _children) newgroup.Add(env.Copy(o)); }
        public override GoObject CopyObject(GoCopyDictionary env) { GoGroup g = (GoGroup)base.CopyObject(env); g._children = new List<GoObject>(); g._names = null; g.Initializing = true; CopyChildren(g, env); g.Initializing = false; if (_names != null) foreach (KeyValuePair<string, GoObject> kv in _names) if (env.TryGetValue(kv.Value, out GoObject c)) g.AddChildName(kv.Key, c); return g; }
        public virtual GoObject PickObject(PointF p, bool selectableOnly) { for (int i = _children.Count - 1; i >= 0; i--) if (_children[i].Visible && _children[i].ContainsPoint(p)) return _children[i]; return null; }
        public override void Paint(Graphics g, GoView view) { foreach (GoObject o in _children) if (o.Visible) o.Paint(g, view); }
    }
    public class GoGroupEnumerator : IEnumerable<GoObject>
    {
        private readonly List<GoObject> _items;
        public GoGroupEnumerator(List<GoObject> items) { _items = items; }
        public IEnumerator<GoObject> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GoShape : GoObject
    {
        public virtual Pen Pen { get; set; } = Pens.Black;
        public virtual Brush Brush { get; set; }
        public virtual Color PenColor { get => Pen?.Color ?? Color.Empty; set => Pen = new Pen(value, PenWidth); }
        public virtual float PenWidth { get => Pen?.Width ?? 0; set => Pen = new Pen(PenColor, value); }
        public virtual Color BrushColor { get => (Brush as SolidBrush)?.Color ?? Color.Empty; set => Brush = new SolidBrush(value); }
        public virtual Color BrushForeColor { get; set; }
        public virtual Color BrushMidColor { get; set; }
        public virtual float BrushMidFraction { get; set; }
        public virtual void FillShadowGradient(int spot) { }
        public virtual void FillEllipseGradient(Color c) => BrushColor = c;
        public virtual void FillEllipseGradient(Color c, Color edge) => BrushColor = c;
        public virtual void FillSimpleGradient(Color c) => BrushColor = c;
        public virtual SizeF BrushFocusScales { get; set; }
        public virtual void FillSimpleGradient(Color start, Color end, int spot) => BrushColor = start;
        public virtual void FillMiddleGradient(Color c1, Color c2) => BrushColor = c1;
        public virtual void FillShapeGradient(Color c) => BrushColor = c;
        public static void DrawLine(Graphics g, GoView view, Pen pen, float x1, float y1, float x2, float y2) => g?.DrawLine(pen, x1, y1, x2, y2);
        public static void DrawRectangle(Graphics g, GoView view, Pen pen, Brush brush, float x, float y, float w, float h) { if (brush != null) g.FillRectangle(brush, x, y, w, h); if (pen != null) g.DrawRectangle(pen, x, y, w, h); }
        public static void DrawEllipse(Graphics g, GoView view, Pen pen, Brush brush, float x, float y, float w, float h) { if (brush != null) g.FillEllipse(brush, x, y, w, h); if (pen != null) g.DrawEllipse(pen, x, y, w, h); }
        public static void DrawPolygon(Graphics g, GoView view, Pen pen, Brush brush, PointF[] pts) { if (brush != null) g.FillPolygon(brush, pts); if (pen != null) g.DrawPolygon(pen, pts); }
    }
    public class GoRectangle : GoShape { public override void Paint(Graphics g, GoView view) => DrawRectangle(g, view, Pen, Brush, Left, Top, Width, Height); }
    public class GoRoundedRectangle : GoRectangle { public virtual SizeF Corner { get; set; } = new SizeF(10, 10); }
    public class GoEllipse : GoShape { public override void Paint(Graphics g, GoView view) => DrawEllipse(g, view, Pen, Brush, Left, Top, Width, Height); }
    public class GoTriangle : GoShape
    {
        public virtual PointF A { get; set; }
        public virtual PointF B { get; set; }
        public virtual PointF C { get; set; }
    }
    public class GoDrawing : GoShape
    {
        public GoDrawing() { }
        public GoDrawing(GoFigure figure) { Figure = figure; }
        public virtual GoFigure Figure { get; set; }
    }

    public class GoText : GoObject
    {
        public const int ChangedText = 1501;
        private Font _font;
        public const int AlignmentTopLeft = 2, AlignmentMiddleLeft = 256, AlignmentMiddle = 1, AlignmentMiddleRight = 64, AlignmentTopCenter = 32;
        private string _text = "";
        public virtual string Text { get => _text; set { string old = _text; _text = value ?? ""; if (old != _text) Changed(ChangedText, 0, old, NullRect, 0, _text, NullRect); } }
        public virtual string FamilyName { get; set; } = "Microsoft Sans Serif";
        public virtual float FontSize { get; set; } = 10;
        public virtual bool Bold { get; set; }
        public virtual bool Italic { get; set; }
        public virtual bool Underline { get; set; }
        public virtual bool StrikeThrough { get; set; }
        public virtual Color TextColor { get; set; } = Color.Black;
        public virtual Color BackgroundColor { get; set; } = Color.White;
        public virtual bool TransparentBackground { get; set; } = true;
        public virtual bool BackgroundOpaqueWhenSelected { get; set; }
        public virtual bool Bordered { get; set; }
        public virtual bool Multiline { get; set; }
        public virtual bool Wrapping { get; set; }
        public virtual float WrappingWidth { get; set; }
        public virtual bool Clipping { get; set; }
        public virtual bool AutoResizes { get; set; } = true;
        public virtual StringTrimming StringTrimming { get; set; }
        public virtual int Alignment { get; set; } = TopLeft;
        public virtual bool EditableWhenSelected { get; set; }
        public virtual bool Editing { get; set; }
        public virtual int TopLeftMargin { get; set; }
        public virtual Font Font { get => _font ?? new Font(FamilyName, FontSize <= 0 ? 10 : FontSize, (Bold ? FontStyle.Bold : 0) | (Italic ? FontStyle.Italic : 0) | (Underline ? FontStyle.Underline : 0)); set { _font = value; if (value == null) return; FamilyName = value.Name; FontSize = value.Size; Bold = value.Bold; Italic = value.Italic; Underline = value.Underline; } }
        public virtual void DoBeginEdit(GoView view) => Editing = true;
        public virtual void DoEndEdit(GoView view) => Editing = false;
        public override void Paint(Graphics g, GoView view) { using (Font f = Font) using (Brush b = new SolidBrush(TextColor)) g.DrawString(Text, f, b, Bounds); }
    }

    public class GoImage : GoObject
    {
        public virtual Image Image { get; set; }
        public virtual ImageList ImageList { get; set; }
        public virtual int Index { get; set; } = -1;
        public virtual string Name { get; set; }
        public virtual System.Resources.ResourceManager ResourceManager { get; set; }
        public virtual bool AutoResizes { get; set; } = true;
        public virtual int Alignment { get; set; } = TopLeft;
        public override void Paint(Graphics g, GoView view) { if (Image != null) g.DrawImage(Image, Bounds); }
    }

    public class GoPort : GoShape, IGoPort
    {
        private List<IGoLink> _links = new List<IGoLink>();
        public override GoObject CopyObject(GoCopyDictionary env) { GoPort p = (GoPort)base.CopyObject(env); p._links = new List<IGoLink>(); return p; }
        public GoObject GoObject { get => this; set { } }
        public virtual GoObject PortObject { get; set; }
        public virtual GoPortStyle Style { get; set; } = GoPortStyle.Ellipse;
        public virtual int FromSpot { get; set; } = NoSpot;
        public virtual int ToSpot { get; set; } = NoSpot;
        public virtual bool IsValidFrom { get; set; } = true;
        public virtual bool IsValidTo { get; set; } = true;
        public virtual bool IsValidSelfNode { get; set; }
        public virtual bool IsValidSingleLink { get; set; }
        public bool ContainsLink(IGoLink l) => _links.Contains(l);
        public IGoLink[] CopyLinksArray() => _links.ToArray();
        public virtual bool IsValidDuplicateLinks { get; set; }
        public virtual float EndSegmentLength { get; set; } = 10;
        public IGoNode Node => ParentNode as IGoNode;
        public IEnumerable<IGoLink> Links => _links.ToArray();
        public IEnumerable<IGoLink> SourceLinks => _links.Where(l => l.ToPort == this).ToArray();
        public IEnumerable<IGoLink> DestinationLinks => _links.Where(l => l.FromPort == this).ToArray();
        public int LinksCount => _links.Count;
        public int SourceLinksCount => SourceLinks.Count();
        public int DestinationLinksCount => DestinationLinks.Count();
        public virtual bool CanLinkFrom() => IsValidFrom;
        public virtual bool CanLinkTo() => IsValidTo;
        public virtual bool IsValidLink(IGoPort toPort) => toPort != null && CanLinkFrom() && toPort.CanLinkTo();
        public virtual bool IsLinked(IGoPort p) => _links.Any(l => l.FromPort == p || l.ToPort == p);
        public virtual void AddSourceLink(IGoLink l) { if (!_links.Contains(l)) _links.Add(l); }
        public virtual void AddDestinationLink(IGoLink l) { if (!_links.Contains(l)) _links.Add(l); }
        public virtual void RemoveLink(IGoLink l) => _links.Remove(l);
        public virtual void ClearLinks() { foreach (IGoLink l in _links.ToArray()) l.Unlink(); _links.Clear(); }
        public virtual void OnLinkChanged(IGoLink l, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect) { }
        public virtual PointF GetFromLinkPoint(IGoLink link) => GetSpotLocation(FromSpot == NoSpot ? Middle : FromSpot);
        public virtual PointF GetToLinkPoint(IGoLink link) => GetSpotLocation(ToSpot == NoSpot ? Middle : ToSpot);
    }

    public class GoStroke : GoShape
    {
        private readonly List<PointF> _pts = new List<PointF>();
        public virtual int PointsCount => _pts.Count;
        public virtual void AddPoint(PointF p) => _pts.Add(p);
        public virtual void AddPoint(float x, float y) => _pts.Add(new PointF(x, y));
        public virtual PointF GetPoint(int i) => _pts[i];
        public virtual void SetPoint(int i, PointF p) => _pts[i] = p;
        public virtual void ClearPoints() => _pts.Clear();
        public virtual PointF[] CopyPointsArray() => _pts.ToArray();
        public virtual GoStrokeStyle Style { get; set; }
        public virtual bool ToArrow { get; set; }
        public virtual bool FromArrow { get; set; }
        public virtual bool ToArrowFilled { get; set; }
        public virtual bool FromArrowFilled { get; set; }
        public virtual float ToArrowLength { get; set; } = 10;
        public virtual float ToArrowShaftLength { get; set; } = 8;
        public virtual float ToArrowWidth { get; set; } = 8;
        public virtual float FromArrowLength { get; set; } = 10;
        public virtual float FromArrowShaftLength { get; set; } = 8;
        public virtual float FromArrowWidth { get; set; } = 8;
        public virtual GoStrokeArrowheadStyle ToArrowStyle { get; set; }
        public virtual GoStrokeArrowheadStyle FromArrowStyle { get; set; }
        public virtual float Curviness { get; set; }
        public virtual int HighlightWhenSelected { get; set; }
        public virtual Pen HighlightPen { get; set; }
        public virtual bool Highlight { get; set; }
        public virtual float HighlightPenWidth { get; set; }
        public virtual Color HighlightPenColor { get; set; }
        protected virtual void DrawArrowhead(Graphics g, GoView view, Pen pen, Brush brush, bool atEnd, float offsetw, float offseth, PointF[] poly) { }
    }

    public class GoLink : GoStroke, IGoLink
    {
        private IGoPort _from, _to;
        public GoObject GoObject { get => this; set { } }
        public virtual IGoPort FromPort { get => _from; set { if (_from == value) return; _from?.RemoveLink(this); _from = value; _from?.AddDestinationLink(this); } }
        public virtual IGoPort ToPort { get => _to; set { if (_to == value) return; _to?.RemoveLink(this); _to = value; _to?.AddSourceLink(this); } }
        public IGoNode FromNode => _from?.Node;
        public IGoNode ToNode => _to?.Node;
        public GoLabeledLink AbstractLink { get; set; }
        public virtual bool Orthogonal { get; set; }
        public virtual bool AvoidsNodes { get; set; }
        public virtual bool AdjustingStyle { get; set; }
        public virtual bool Relinkable { get; set; }
        public virtual bool Bridges { get; set; }
        public virtual int AdjustingStyleValue { get; set; }
        public virtual bool IsSelfLoop => _from != null && _from.Node == _to?.Node;
        public virtual void Unlink() { FromPort = null; ToPort = null; Remove(); }
        public IGoNode GetOtherNode(IGoNode n) => n == FromNode ? ToNode : FromNode;
        public IGoPort GetOtherPort(IGoPort p) => p == _from ? _to : _from;
        public virtual void CalculateStroke() { }
        public virtual void CalculateRoute() { }
        public virtual void UpdateRoute() { }
        protected virtual float GetMidOrthoPosition(float from, float to, bool vertical) => (from + to) / 2;
    }

    public class GoLabeledLink : GoGroup, IGoLink
    {
        public GoLabeledLink() { RealLink = CreateRealLink(); RealLink.AbstractLink = this; Add(RealLink); }
        public GoObject GoObject { get => this; set { } }
        public GoLink RealLink { get; private set; }
        public override GoObject CopyObject(GoCopyDictionary env) { GoLabeledLink l = (GoLabeledLink)base.CopyObject(env); if (env.TryGetValue(RealLink, out GoObject rl)) { l.RealLink = (GoLink)rl; l.RealLink.AbstractLink = l; } l._fromLabel = env.Map(_fromLabel); l._midLabel = env.Map(_midLabel); l._toLabel = env.Map(_toLabel); return l; }
        public virtual GoLink CreateRealLink() => new GoLink();
        public virtual IGoPort FromPort { get => RealLink.FromPort; set => RealLink.FromPort = value; }
        public virtual IGoPort ToPort { get => RealLink.ToPort; set => RealLink.ToPort = value; }
        public IGoNode FromNode => RealLink.FromNode;
        public IGoNode ToNode => RealLink.ToNode;
        private GoObject _fromLabel, _midLabel, _toLabel;
        public virtual GoObject FromLabel { get => _fromLabel; set => _fromLabel = SetPart(_fromLabel, value); }
        public virtual GoObject MidLabel { get => _midLabel; set => _midLabel = SetPart(_midLabel, value); }
        public virtual GoObject ToLabel { get => _toLabel; set => _toLabel = SetPart(_toLabel, value); }
        public virtual bool FromLabelCentered { get; set; }
        public virtual bool MidLabelCentered { get; set; }
        public virtual bool ToLabelCentered { get; set; }
        public virtual Pen Pen { get => RealLink.Pen; set => RealLink.Pen = value; }
        public virtual Brush Brush { get => RealLink.Brush; set => RealLink.Brush = value; }
        public virtual Color PenColor { get => RealLink.PenColor; set => RealLink.PenColor = value; }
        public virtual float PenWidth { get => RealLink.PenWidth; set => RealLink.PenWidth = value; }
        public virtual GoStrokeStyle Style { get => RealLink.Style; set => RealLink.Style = value; }
        public virtual bool Orthogonal { get => RealLink.Orthogonal; set => RealLink.Orthogonal = value; }
        public virtual bool AvoidsNodes { get => RealLink.AvoidsNodes; set => RealLink.AvoidsNodes = value; }
        public virtual bool ToArrow { get => RealLink.ToArrow; set => RealLink.ToArrow = value; }
        public virtual bool FromArrow { get => RealLink.FromArrow; set => RealLink.FromArrow = value; }
        public virtual bool Relinkable { get => RealLink.Relinkable; set => RealLink.Relinkable = value; }
        public virtual Color BrushColor { get => RealLink.BrushColor; set => RealLink.BrushColor = value; }
        public virtual Color HighlightPenColor { get => RealLink.HighlightPenColor; set => RealLink.HighlightPenColor = value; }
        public virtual bool Highlight { get => RealLink.Highlight; set => RealLink.Highlight = value; }
        public virtual float ToArrowLength { get => RealLink.ToArrowLength; set => RealLink.ToArrowLength = value; }
        public virtual float ToArrowShaftLength { get => RealLink.ToArrowShaftLength; set => RealLink.ToArrowShaftLength = value; }
        public virtual float ToArrowWidth { get => RealLink.ToArrowWidth; set => RealLink.ToArrowWidth = value; }
        public virtual bool ToArrowFilled { get => RealLink.ToArrowFilled; set => RealLink.ToArrowFilled = value; }
        public virtual GoStrokeArrowheadStyle ToArrowStyle { get => RealLink.ToArrowStyle; set => RealLink.ToArrowStyle = value; }
        public virtual float FromArrowLength { get => RealLink.FromArrowLength; set => RealLink.FromArrowLength = value; }
        public virtual float FromArrowShaftLength { get => RealLink.FromArrowShaftLength; set => RealLink.FromArrowShaftLength = value; }
        public virtual float FromArrowWidth { get => RealLink.FromArrowWidth; set => RealLink.FromArrowWidth = value; }
        public virtual bool FromArrowFilled { get => RealLink.FromArrowFilled; set => RealLink.FromArrowFilled = value; }
        public virtual GoStrokeArrowheadStyle FromArrowStyle { get => RealLink.FromArrowStyle; set => RealLink.FromArrowStyle = value; }
        public virtual string ToolTipText { get; set; }
        public override string GetToolTip(GoView view) => ToolTipText;
        public virtual void Unlink() { RealLink.FromPort = null; RealLink.ToPort = null; Remove(); }
        public IGoNode GetOtherNode(IGoNode n) => RealLink.GetOtherNode(n);
        public IGoPort GetOtherPort(IGoPort p) => RealLink.GetOtherPort(p);
        public virtual void CalculateStroke() => RealLink.CalculateStroke();
    }

    public class GoNode : GoGroup, IGoNode
    {
        public GoObject GoObject { get => this; set { } }
        public int PartID { get; set; } = -1;
        private GoText _label; private GoObject _icon;
        public virtual string Text { get => Label?.Text; set { if (Label != null) Label.Text = value; } }
        public virtual string ToolTipText { get; set; }
        public virtual GoObject Icon { get => _icon; set => _icon = SetPart(_icon, value); }
        public virtual GoText Label { get => _label; set => _label = SetPart(_label, value); }
        public override string GetToolTip(GoView view) => ToolTipText;
        public override GoObject CopyObject(GoCopyDictionary env) { GoNode n = (GoNode)base.CopyObject(env); n._label = env.Map(_label); n._icon = env.Map(_icon); return n; }
        public virtual IEnumerable<IGoPort> Ports => this.SelectMany(Flatten).OfType<IGoPort>().ToArray();
        private static IEnumerable<GoObject> Flatten(GoObject o) => o is GoGroup g && !(o is GoNode) ? new[] { o }.Concat(g.SelectMany(Flatten)) : new[] { o };
        public IEnumerable<IGoLink> Links => Ports.SelectMany(p => p.Links).Distinct().ToArray();
        public IEnumerable<IGoLink> SourceLinks => Links.Where(l => l.ToNode == this).ToArray();
        public IEnumerable<IGoLink> DestinationLinks => Links.Where(l => l.FromNode == this).ToArray();
        public IEnumerable<IGoNode> Sources => SourceLinks.Select(l => l.FromNode).Where(n => n != null).Distinct().ToArray();
        public IEnumerable<IGoNode> Destinations => DestinationLinks.Select(l => l.ToNode).Where(n => n != null).Distinct().ToArray();
        public IEnumerable<IGoNode> Nodes => Sources.Concat(Destinations).Distinct().ToArray();
        public int PortsCount => Ports.Count();
        public int LinksCount => Links.Count();
        public virtual IGoPort PickNearestPort(PointF p) { IGoPort best = null; double d = double.MaxValue; foreach (IGoPort port in Ports) { PointF c = port.GoObject.Center; double dd = (c.X - p.X) * (c.X - p.X) + (c.Y - p.Y) * (c.Y - p.Y); if (dd < d) { d = dd; best = port; } } return best; }
    }
    public class GoBasicNode : GoNode
    {
        private GoShape _shape; private GoPort _port;
        public GoBasicNode() { Initializing = true; Port = CreatePort(); Shape = CreateShape(Port); if (Shape != null) Shape.Size = new SizeF(20, 20); Initializing = false; }
        public virtual GoShape Shape { get => _shape; set => _shape = SetPart(_shape, value); }
        public virtual GoPort Port { get => _port; set => _port = SetPart(_port, value); }
        public override GoObject CopyObject(GoCopyDictionary env) { GoBasicNode n = (GoBasicNode)base.CopyObject(env); n._shape = env.Map(_shape); n._port = env.Map(_port); return n; }
        protected virtual GoPort CreatePort() => new GoPort { Style = GoPortStyle.None };
        protected virtual GoShape CreateShape(GoPort p) => new GoEllipse();
        public override void LayoutChildren(GoObject childchanged) { if (Shape != null && Port != null) Port.Bounds = Shape.Bounds; if (Label != null && Shape != null) Label.Center = Shape.Center; }
        public virtual int LabelSpot { get; set; } = Middle;
        public virtual SizeF MiddleLabelMargin { get; set; }
        public virtual bool AutoResizes { get; set; }
        public virtual Pen Pen { get => Shape?.Pen; set { if (Shape != null) Shape.Pen = value; } }
        public virtual Brush Brush { get => Shape?.Brush; set { if (Shape != null) Shape.Brush = value; } }
    }
    public class GoBoxNode : GoNode
    {
        private GoObject _body; private GoBoxPort _port;
        public GoBoxNode() { Initializing = true; Body = CreateBody(); Port = new GoBoxPort { Style = GoPortStyle.None }; Initializing = false; }
        public virtual GoObject Body { get => _body; set => _body = SetPart(_body, value); }
        protected virtual GoObject CreateBody() => new GoRectangle();
        public virtual GoBoxPort Port { get => _port; set => _port = SetPart(_port, value); }
        public override GoObject CopyObject(GoCopyDictionary env) { GoBoxNode n = (GoBoxNode)base.CopyObject(env); n._body = env.Map(_body); n._port = env.Map(_port); return n; }
        public virtual SizeF PortBorderMargin { get; set; }
        public virtual bool LinkPointsSpread { get; set; }
    }
    public class GoBoxPort : GoPort { public virtual bool LinkPointsSpread { get; set; } }
    public class GoTextNode : GoNode
    {
        public virtual Pen Pen { get => Shape?.Pen; set { if (Shape != null) Shape.Pen = value; } }
        public virtual Brush Brush { get => Shape?.Brush; set { if (Shape != null) Shape.Brush = value; } }
        protected virtual GoPort CreatePort(int spot) => new GoPort { FromSpot = spot, ToSpot = spot };
        private GoObject _bg; private GoPort _top, _right, _bottom, _left;
        public GoTextNode() { Initializing = true; Background = new GoRectangle(); Label = new GoText(); TopPort = CreatePort(MiddleTop); RightPort = CreatePort(MiddleRight); BottomPort = CreatePort(MiddleBottom); LeftPort = CreatePort(MiddleLeft); Initializing = false; }
        public virtual GoObject Background { get => _bg; set => _bg = SetPart(_bg, value); }
        public virtual GoShape Shape => Background as GoShape;
        public virtual GoPort TopPort { get => _top; set => _top = SetPart(_top, value); }
        public virtual GoPort RightPort { get => _right; set => _right = SetPart(_right, value); }
        public virtual GoPort BottomPort { get => _bottom; set => _bottom = SetPart(_bottom, value); }
        public virtual GoPort LeftPort { get => _left; set => _left = SetPart(_left, value); }
        public override GoObject CopyObject(GoCopyDictionary env) { GoTextNode n = (GoTextNode)base.CopyObject(env); n._bg = env.Map(_bg); n._top = env.Map(_top); n._right = env.Map(_right); n._bottom = env.Map(_bottom); n._left = env.Map(_left); return n; }
        public virtual SizeF TopLeftMargin { get; set; }
        public virtual SizeF BottomRightMargin { get; set; }
        public virtual bool AutoResizes { get; set; } = true;
    }
    public class GoListGroup : GoGroup
    {
        public virtual float Spacing { get; set; }
        public virtual int Alignment { get; set; } = TopLeft;
        public virtual int LinePenWidth { get; set; }
        public virtual Pen LinePen { get; set; }
        public virtual Pen BorderPen { get; set; }
        public virtual Brush Brush { get; set; }
        public virtual Color BorderPenColor { get; set; }
        public virtual Color LinePenColor { get; set; }
        public virtual Color BrushColor { get; set; }
        public virtual SizeF Corner { get; set; }
        public virtual SizeF TopLeftMargin { get; set; }
        public virtual SizeF BottomRightMargin { get; set; }
        public virtual System.Windows.Forms.Orientation Orientation { get; set; } = System.Windows.Forms.Orientation.Vertical;
        public virtual int TopIndex { get; set; }
        public virtual bool Clipping { get; set; }
        public override void LayoutChildren(GoObject childchanged)
        {
            if (Initializing) return;
            float y = Top + TopLeftMargin.Height, x = Left + TopLeftMargin.Width; int i = 0;
            foreach (GoObject o in this) { if (!o.Visible) { i++; continue; } float h = LayoutItem(i++, new RectangleF(x, y, o.Width, o.Height)); if (Orientation == System.Windows.Forms.Orientation.Vertical) y += h + Spacing; else x += o.Width + Spacing; }
        }
        public virtual float LayoutItem(int i, RectangleF cell) { GoObject o = this[i]; o.Initializing = true; o.Position = cell.Location; o.Initializing = false; return o.Height; }
    }
    public class GoButton : GoGroup
    {
        private GoText _label; private GoObject _icon, _bg;
        public GoButton() { Initializing = true; Background = CreateBackground(); Icon = CreateIcon(); Label = CreateLabel(); Initializing = false; }
        public virtual GoText Label { get => _label; set => _label = SetPart(_label, value); }
        public virtual GoObject Icon { get => _icon; set => _icon = SetPart(_icon, value); }
        public virtual GoObject Background { get => _bg; set => _bg = SetPart(_bg, value); }
        public override GoObject CopyObject(GoCopyDictionary env) { GoButton b = (GoButton)base.CopyObject(env); b._label = env.Map(_label); b._icon = env.Map(_icon); b._bg = env.Map(_bg); return b; }
        public virtual string Text { get => Label?.Text; set { if (Label != null) Label.Text = value; } }
        public virtual SizeF TopLeftMargin { get; set; }
        public virtual SizeF BottomRightMargin { get; set; }
        public virtual bool ActionEnabled { get; set; } = true;
        public virtual bool ActionActivated { get; set; }
        public virtual bool AutoRepeating { get; set; }
        protected virtual GoObject CreateBackground() => new GoRectangle();
        protected virtual GoObject CreateIcon() => new GoImage();
        protected virtual GoText CreateLabel() => new GoText();
        public event GoInputEventHandler Action;
        public virtual void OnAction(GoView view, GoInputEventArgs e) => Action?.Invoke(this, e);
        public virtual void OnActionActivated(GoView view, GoInputEventArgs e) { }
        public virtual void OnActionAdjusted(GoView view, GoInputEventArgs e) { }
        public virtual void OnActionCancelled(GoView view) { }
    }
    public class GoCollapsibleHandle : GoRectangle
    {
        public virtual GoCollapsibleHandleStyle Style { get; set; } = GoCollapsibleHandleStyle.PlusMinus;
        public virtual bool Bordered { get; set; } = true;
        public virtual bool ActionEnabled { get; set; } = true;
        public virtual bool ActionActivated { get; set; }
        public virtual IGoCollapsible FindCollapsible() { for (GoObject o = Parent; o != null; o = o.Parent) if (o is IGoCollapsible c) return c; return null; }
        public virtual void OnAction(GoView view, GoInputEventArgs e) { IGoCollapsible c = FindCollapsible(); if (c == null) return; if (c.IsExpanded) c.Collapse(); else c.Expand(); }
        public virtual void OnActionActivated(GoView view, GoInputEventArgs e) { }
        public virtual void OnActionAdjusted(GoView view, GoInputEventArgs e) { }
        public virtual void OnActionCancelled(GoView view) { }
        protected virtual void PaintHandle(Graphics g, GoView view) { }
    }

    public delegate void GoInputEventHandler(object sender, GoInputEventArgs e);
    public delegate void GoObjectEventHandler(object sender, GoObjectEventArgs e);
    public delegate void GoSelectionEventHandler(object sender, GoSelectionEventArgs e);
    public delegate void GoChangedEventHandler(object sender, GoChangedEventArgs e);

    public class GoInputEventArgs : EventArgs
    {
        public GoInputEventArgs() { }
        public GoInputEventArgs(GoInputEventArgs e) { if (e == null) return; Buttons = e.Buttons; Modifiers = e.Modifiers; DocPoint = e.DocPoint; ViewPoint = e.ViewPoint; Key = e.Key; Delta = e.Delta; MouseEventArgs = e.MouseEventArgs; DragEventArgs = e.DragEventArgs; DoubleClick = e.DoubleClick; InputState = e.InputState; }
        public MouseButtons Buttons { get; set; }
        public Keys Modifiers { get; set; }
        public Keys Key { get; set; }
        public PointF DocPoint { get; set; }
        public Point ViewPoint { get; set; }
        public int Delta { get; set; }
        public bool DoubleClick { get; set; }
        public bool Handled { get; set; }
        public GoInputState InputState { get; set; }
        public MouseEventArgs MouseEventArgs { get; set; }
        public DragEventArgs DragEventArgs { get; set; }
        public KeyEventArgs KeyEventArgs { get; set; }
        public bool Shift => (Modifiers & Keys.Shift) != 0;
        public bool Control => (Modifiers & Keys.Control) != 0;
        public bool Alt => (Modifiers & Keys.Alt) != 0;
        public bool IsContextButton => (Buttons & MouseButtons.Right) != 0;
    }
    public class GoObjectEventArgs : GoInputEventArgs
    {
        public GoObjectEventArgs(GoObject obj, GoInputEventArgs evt) : base(evt) { GoObject = obj; }
        public GoObjectEventArgs(GoObject obj) { GoObject = obj; }
        public GoObject GoObject { get; }
    }
    public class GoSelectionEventArgs : EventArgs
    {
        public GoSelectionEventArgs(GoObject obj) { GoObject = obj; }
        public GoObject GoObject { get; }
    }
    public class GoChangedEventArgs : EventArgs
    {
        public GoChangedEventArgs() { }
        public GoChangedEventArgs(GoChangedEventArgs e) { Hint = e.Hint; SubHint = e.SubHint; Object = e.Object; OldInt = e.OldInt; OldValue = e.OldValue; OldRect = e.OldRect; NewInt = e.NewInt; NewValue = e.NewValue; NewRect = e.NewRect; Document = e.Document; }
        public int Hint { get; set; }
        public int SubHint { get; set; }
        public object Object { get; set; }
        public GoObject GoObject => Object as GoObject;
        public int OldInt { get; set; }
        public object OldValue { get; set; }
        public RectangleF OldRect { get; set; }
        public int NewInt { get; set; }
        public object NewValue { get; set; }
        public RectangleF NewRect { get; set; }
        public GoDocument Document { get; set; }
        public bool IsBeforeChanging { get; set; }
        public virtual int GetInt(bool undo) => undo ? OldInt : NewInt;
        public virtual object GetValue(bool undo) => undo ? OldValue : NewValue;
        public virtual RectangleF GetRect(bool undo) => undo ? OldRect : NewRect;
        public virtual float GetFloat(bool undo) => GetValue(undo) is float f ? f : 0f;
    }

    public class GoLayer : IEnumerable<GoObject>
    {
        public const int InsertedObject = 902, RemovedObject = 903, ChangedObject = 901;
        private readonly List<GoObject> _objs = new List<GoObject>();
        public GoLayer(GoDocument doc) { Document = doc; }
        public GoDocument Document { get; }
        public object Identifier { get; set; }
        public bool AllowView { get; set; } = true;
        public bool AllowSelect { get; set; } = true;
        public int Count => _objs.Count;
        public virtual GoObject Add(GoObject obj) { if (obj == null || _objs.Contains(obj)) return obj; obj.Layer?.Remove(obj); obj.Parent?.Remove(obj); obj.Layer = this; _objs.Add(obj); Document?.RaiseChanged(InsertedObject, 0, obj, 0, null, GoObject.NullRect, 0, null, GoObject.NullRect); return obj; }
        public virtual void Remove(GoObject obj) { if (!_objs.Remove(obj)) return; obj.Layer = null; Document?.RaiseChanged(RemovedObject, 0, obj, 0, null, GoObject.NullRect, 0, null, GoObject.NullRect); }
        public bool Contains(GoObject obj) => _objs.Contains(obj);
        public bool Modifiable { get; private set; } = true;
        public void SetModifiable(bool m) => Modifiable = m;
        public void MoveAfter(GoObject dest, GoObject obj) { if (!_objs.Remove(obj)) return; int i = dest == null ? -1 : _objs.IndexOf(dest); _objs.Insert(i + 1, obj); }
        public void Clear() { foreach (GoObject o in _objs.ToArray()) Remove(o); }
        public IEnumerator<GoObject> GetEnumerator() => _objs.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public class GoLayerCollection : IEnumerable<GoLayer>
    {
        private readonly List<GoLayer> _layers = new List<GoLayer>();
        private readonly GoDocument _doc;
        public GoLayerCollection(GoDocument doc) { _doc = doc; _layers.Add(new GoLayer(doc)); _layers.Add(new GoLayer(doc)); }
        public GoLayer Default => _layers[1];
        public GoLayer Bottom => _layers[0];
        public GoLayer Top => _layers[_layers.Count - 1];
        public int Count => _layers.Count;
        public GoLayer CreateNewLayerAfter(GoLayer dest) { GoLayer l = new GoLayer(_doc); _layers.Insert(_layers.IndexOf(dest) + 1, l); return l; }
        public GoLayer CreateNewLayerBefore(GoLayer dest) { GoLayer l = new GoLayer(_doc); _layers.Insert(Math.Max(0, _layers.IndexOf(dest)), l); return l; }
        public GoLayer Find(object id) => _layers.FirstOrDefault(l => Equals(l.Identifier, id));
        public IEnumerator<GoLayer> GetEnumerator() => _layers.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GoUndoManager
    {
        public virtual bool CanUndo() => false;
        public virtual bool CanRedo() => false;
        public virtual void Undo() { }
        public virtual void Redo() { }
        public virtual void Clear() { }
        public int MaximumEditCount { get; set; } = -1;
        public bool SkipsEvent(GoChangedEventArgs e) => false;
        public string UndoPresentationName => "";
        public string RedoPresentationName => "";
    }

    public class GoDocument : IEnumerable<GoObject>
    {
        public GoDocument() { Layers = new GoLayerCollection(this); LinksLayer = Layers.Default; }
        public GoLayerCollection Layers { get; }
        public GoLayer DefaultLayer => Layers.Default;
        public GoLayer LinksLayer { get; set; }
        public string Name { get; set; }
        public virtual bool IsModified { get; set; }
        public bool SkipsUndoManager { get; set; }
        public bool SuspendsUpdates { get; set; }
        public bool AllowSelect { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowCopy { get; set; } = true;
        public bool AllowDelete { get; set; } = true;
        public bool AllowEdit { get; set; } = true;
        public bool AllowLink { get; set; } = true;
        public bool AllowResize { get; set; } = true;
        public bool AllowReshape { get; set; } = true;
        public bool MaintainsPartID { get; set; }
        public bool ValidCycle { get; set; }
        public SizeF DocumentSize { get; set; }
        public PointF TopLeft { get; set; }
        public Color PaperColor { get; set; } = Color.White;
        public GoUndoManager UndoManager { get; set; }
        public int Count => Layers.Sum(l => l.Count);
        public event GoChangedEventHandler Changed;
        public virtual GoObject Add(GoObject obj) => (obj is IGoLink ? LinksLayer : DefaultLayer).Add(obj);
        public virtual void Remove(GoObject obj) => obj?.Remove();
        public virtual bool Contains(GoObject obj) => obj != null && obj.Layer != null && obj.Layer.Document == this;
        public virtual void Clear() { foreach (GoLayer l in Layers) l.Clear(); }
        public virtual void StartTransaction() { }
        public virtual bool FinishTransaction(string name) => true;
        public virtual bool AbortTransaction() => true;
        public virtual void InvalidateViews() { }
        public virtual void UpdateDocumentBounds() => Bounds = ComputeBounds();
        public virtual void BeginUpdateViews() => SuspendsUpdates = true;
        public virtual void EndUpdateViews() => SuspendsUpdates = false;
        public RectangleF Bounds { get; set; }
        public virtual RectangleF ComputeBounds() => this.Select(o => o.Bounds).DefaultIfEmpty(RectangleF.Empty).Aggregate(RectangleF.Union);
        public virtual IGoNode FindNode(string text) => this.OfType<GoNode>().FirstOrDefault(n => n.Text == text || n.Label?.Text == text);
        public virtual bool CanUndo() => UndoManager?.CanUndo() ?? false;
        public virtual bool CanRedo() => UndoManager?.CanRedo() ?? false;
        public virtual IGoCollection CopyFromCollection(IGoCollection coll) { GoCollection r = new GoCollection(); GoCopyDictionary env = new GoCopyDictionary { DestinationDocument = this }; foreach (GoObject o in coll) { GoObject c = env.Copy(o); Add(c); r.Add(c); } return r; }
        public virtual IGoCollection CopyFromCollection(IGoCollection coll, bool copyableOnly, bool dragging, SizeF offset, GoCopyDictionary env) => CopyFromCollection(coll);
        public GoObject FindPart(int id) => this.SelectMany(o => o is GoGroup g ? new[] { o }.Concat(g) : new[] { o }).FirstOrDefault(o => o is GoNode p && p.PartID == id);
        public IGoCollection PickObjects(PointF p, bool selectableOnly, IGoCollection coll, int max) { coll = coll ?? new GoCollection(); foreach (GoObject o in this) if (o.ContainsPoint(p)) coll.Add(o); return coll; }
        public GoObject PickObject(PointF p, bool selectableOnly) => this.LastOrDefault(o => o.Visible && o.ContainsPoint(p));
        public IEnumerator<GoObject> GetEnumerator() => Layers.SelectMany(l => l).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        protected virtual void OnChanged(GoChangedEventArgs e) => Changed?.Invoke(this, e);
        public virtual void ChangeValue(GoChangedEventArgs e, bool undo) { }
        public void RaiseChanged(int hint, int subhint, object obj, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            if (SuspendsUpdates) return;
            if (hint != GoLayer.ChangedObject || subhint != GoObject.ChangedBounds) IsModified = true;
            OnChanged(new GoChangedEventArgs { Hint = hint, SubHint = subhint, Object = obj, OldInt = oldI, OldValue = oldVal, OldRect = oldRect, NewInt = newI, NewValue = newVal, NewRect = newRect, Document = this });
        }
    }

    public class GoTool : IGoTool
    {
        public GoTool(GoView view) { View = view; }
        public GoView View { get; set; }
        public GoSelection Selection => View?.Selection;
        public GoInputEventArgs FirstInput => View?.FirstInput;
        public GoInputEventArgs LastInput => View?.LastInput;
        public GoObject CurrentObject { get; set; }
        public string TransactionResult { get; set; }
        public virtual bool Modal { get; set; } = true;
        public virtual bool CanStart() => true;
        public virtual void Start() { }
        public virtual void Stop() { }
        public virtual void DoMouseDown() { }
        public virtual void DoMouseMove() { }
        public virtual void DoMouseUp() { }
        public virtual void DoMouseWheel() { }
        public virtual void DoMouseHover() { }
        public virtual void DoCancelMouse() { StopTool(); }
        public virtual void DoKeyDown() { }
        public virtual void StopTool() { if (View != null && View.Tool == this) View.Tool = null; }
        public virtual void StartTransaction() => View?.StartTransaction();
        public virtual void StopTransaction() => View?.FinishTransaction(TransactionResult);
        public virtual GoObject PickObject(bool selectableOnly) => View?.PickObject(true, false, LastInput.DocPoint, selectableOnly);
    }
    public class GoToolManager : GoTool
    {
        public GoToolManager(GoView view) : base(view) { }
        public override void DoMouseDown() { }
        public override void DoMouseWheel() { }
        public override void DoKeyDown() { }
    }
    public class GoToolDragging : GoTool
    {
        public GoToolDragging(GoView view) : base(view) { }
        public GoSelection DragSelection { get; set; }
        public GoSelection EffectiveSelection { get; set; }
        public bool CopiesEffectiveSelection { get; set; }
        public virtual bool MayBeCopying() => LastInput != null && LastInput.Control;
        public virtual bool MayBeMoving() => true;
        public virtual GoSelection CreateDragSelection() => new GoSelection(View);
        public virtual void DoDragDrop(IGoCollection sel, DragDropEffects allow) { }
    }
    public class GoToolLinking : GoTool
    {
        public GoToolLinking(GoView view) : base(view) { }
        public IGoPort EndPort { get; set; }
        public virtual IGoPort PickNearestPort(PointF dc) => View?.Document?.OfType<GoNode>().Select(n => n.PickNearestPort(dc)).FirstOrDefault(p => p != null);
        public IGoPort OriginalStartPort { get; set; }
        public IGoPort OriginalEndPort { get; set; }
        public IGoLink Link { get; set; }
        public IGoPort PortToPoint { get; set; }
        public bool Forwards { get; set; } = true;
        public virtual bool IsValidLink(IGoPort fromPort, IGoPort toPort) => fromPort != null && fromPort.IsValidLink(toPort);
        protected virtual IGoPort CreateTemporaryPort(IGoPort port, PointF pnt, bool forToPort, bool atEnd) => new GoPort { Center = pnt };
        protected virtual IGoLink CreateTemporaryLink(IGoPort fromPort, IGoPort toPort) => new GoLink { FromPort = fromPort, ToPort = toPort };
        public virtual void StartNewLink(IGoPort port, PointF dc) { }
        public virtual void DoNewLink(IGoPort from, IGoPort to) { }
        public virtual void DoNoNewLink(IGoPort from, IGoPort to) { }
    }
    public class GoToolLinkingNew : GoToolLinking { public GoToolLinkingNew(GoView view) : base(view) { } }
    public class GoToolPanning : GoTool
    {
        public GoToolPanning(GoView view) : base(view) { }
        public bool AutoPan { get; set; } = true;
        public Point OriginalPoint { get; set; }
        public PointF OriginalDocPosition { get; set; }
    }
    public class GoToolAction : GoTool { public GoToolAction(GoView view) : base(view) { } public bool AdjustedAutomatically { get; set; } }

    public class GoView : Control
    {
        public static string LicenseKey { get; set; }
        private GoDocument _doc;
        public GoView() { Selection = CreateSelection(); _doc = CreateDocument(); DefaultTool = CreateDefaultTool(); }
        protected virtual GoSelection CreateSelection() => new GoSelection(this);
        public virtual GoDocument CreateDocument() => new GoDocument();
        public virtual IGoTool CreateDefaultTool() => new GoToolManager(this);
        public virtual GoDocument Document { get => _doc; set { if (_doc == value) return; Selection.Clear(); _doc = value ?? CreateDocument(); OnDocumentChanged(EventArgs.Empty); } }
        protected virtual void OnDocumentChanged(EventArgs e) { }
        public GoSelection Selection { get; }
        public IGoTool Tool { get; set; }
        public IGoTool DefaultTool { get; set; }
        public GoInputEventArgs FirstInput { get; } = new GoInputEventArgs();
        public GoInputEventArgs LastInput { get; } = new GoInputEventArgs();
        public GoUndoManager UndoManager { get => Document?.UndoManager; set { if (Document != null) Document.UndoManager = value; } }
        public virtual float DocScale { get; set; } = 1f;
        public virtual PointF DocPosition { get; set; }
        public virtual SizeF DocExtentSize => new SizeF(ClientSize.Width / DocScale, ClientSize.Height / DocScale);
        public virtual RectangleF DocExtent => new RectangleF(DocPosition, DocExtentSize);
        public virtual Size GridCellSize { get; set; }
        public virtual bool AllowSelect { get; set; } = true;
        public virtual bool AllowMove { get; set; } = true;
        public virtual bool AllowCopy { get; set; } = true;
        public virtual bool AllowDelete { get; set; } = true;
        public virtual bool AllowEdit { get; set; } = true;
        public virtual bool AllowLink { get; set; } = true;
        public virtual bool AllowResize { get; set; } = true;
        public virtual bool AllowReshape { get; set; } = true;
        public virtual bool AllowInsert { get; set; } = true;
        public virtual bool AllowDragOut { get; set; }
        public virtual bool AllowDrop { get => base.AllowDrop; set => base.AllowDrop = value; }
        public virtual bool AllowMouse { get; set; } = true;
        public virtual bool AllowKey { get; set; } = true;
        public virtual bool ShowHorizontalScrollBar { get; set; } = true;
        public virtual bool ShowVerticalScrollBar { get; set; } = true;
        public virtual bool ShowsNegativeCoordinates { get; set; } = true;
        public virtual GoViewSheetStyle SheetStyle { get; set; }
        public virtual BorderStyle BorderStyle { get; set; }
        public virtual bool PrimarySelectionHandleColorSet { get; set; }
        public virtual Color PrimarySelectionColor { get; set; } = Color.Chartreuse;
        public virtual Color SecondarySelectionColor { get; set; } = Color.Cyan;
        public virtual Color NoFocusSelectionColor { get; set; } = Color.Gainsboro;
        public virtual float SelectionHandleSize { get; set; } = 6;
        public virtual bool DragsRealtime { get; set; }
        public virtual bool DrawsXorMode { get; set; }
        public virtual bool ArrowMoveLarge { get; set; }
        public virtual float ArrowMoveSmall { get; set; }
        public virtual bool HidesSelection { get; set; }
        public virtual bool DisableKeys { get; set; }
        public virtual int ScrollSmallChange { get; set; }
        public virtual Size AutoScrollRegion { get; set; }
        public virtual int AutoScrollTime { get; set; }
        public virtual int AutoScrollDelay { get; set; }
        public virtual int HoverDelay { get; set; }
        public virtual bool ContextClickSingleSelection { get; set; } = true;
        public virtual float BoundingHandlePenWidth { get; set; }
        public virtual Color ShadowColor { get; set; }
        public virtual IGoLink NewLinkPrototype { get; set; }
        public virtual Type NewLinkClass { get; set; }
        public IList<IGoTool> MouseDownTools { get; } = new List<IGoTool>();
        public IList<IGoTool> MouseMoveTools { get; } = new List<IGoTool>();
        public IList<IGoTool> MouseUpTools { get; } = new List<IGoTool>();
        public virtual PointF DocExtentCenter { get => new PointF(DocPosition.X + DocExtentSize.Width / 2, DocPosition.Y + DocExtentSize.Height / 2); set => DocPosition = new PointF(value.X - DocExtentSize.Width / 2, value.Y - DocExtentSize.Height / 2); }
        public virtual void ReplaceMouseTool(Type oldType, IGoTool newTool) { foreach (IList<IGoTool> l in new[] { MouseDownTools, MouseMoveTools, MouseUpTools }) for (int i = 0; i < l.Count; i++) if (l[i].GetType() == oldType) { l[i] = newTool; return; } MouseDownTools.Add(newTool); }
        public virtual bool CanInsertObjects() => AllowInsert && (Document?.AllowEdit ?? false);
        public virtual bool DoSelectionDropReject(GoInputEventArgs evt) => false;
        public virtual IGoLink CreateLink(IGoPort from, IGoPort to) { IGoLink l = new GoLink { FromPort = from, ToPort = to }; Document?.Add(l.GoObject); return l; }
        public virtual void RaiseLinkCreated(GoObject link) => OnLinkCreated(new GoSelectionEventArgs(link));
        public virtual void RaiseObjectDoubleClicked(GoObject obj, GoInputEventArgs evt) => OnObjectDoubleClicked(new GoObjectEventArgs(obj, evt));
        public virtual void Print() { }
        public virtual void PrintPreview() { }
        public virtual int MaximumSelectionCount { get; set; } = -1;
        public virtual string ToolTipText { get; set; }
        public GoLayerCollection Layers => Document?.Layers;
        public virtual GoObject PickObject(bool doc, bool view, PointF p, bool selectableOnly) => doc ? Document?.PickObject(p, selectableOnly) : null;
        public virtual IGoCollection PickObjects(bool doc, bool view, PointF p, bool selectableOnly, IGoCollection coll, int max) => doc ? Document?.PickObjects(p, selectableOnly, coll, max) : coll;
        public virtual PointF ConvertViewToDoc(Point p) => new PointF(p.X / DocScale + DocPosition.X, p.Y / DocScale + DocPosition.Y);
        public virtual Point ConvertDocToView(PointF p) => new Point((int)((p.X - DocPosition.X) * DocScale), (int)((p.Y - DocPosition.Y) * DocScale));
        public virtual RectangleF ConvertViewToDoc(Rectangle r) { PointF a = ConvertViewToDoc(r.Location); return new RectangleF(a, new SizeF(r.Width / DocScale, r.Height / DocScale)); }
        public virtual Rectangle ConvertDocToView(RectangleF r) => new Rectangle(ConvertDocToView(r.Location), new Size((int)(r.Width * DocScale), (int)(r.Height * DocScale)));
        public virtual void ScrollRectangleToVisible(RectangleF r) { }
        public virtual void ScrollPage(float dx, float dy) { }
        public virtual void ScrollLine(float dx, float dy) { }
        public virtual void RescaleToFit() { }
        public virtual void RescaleWithCenter(float scale, PointF center) => DocScale = scale;
        public virtual RectangleF ComputeDocumentBounds() => Document == null ? RectangleF.Empty : Document.Select(o => o.Bounds).DefaultIfEmpty(RectangleF.Empty).Aggregate(RectangleF.Union);
        public virtual void UpdateView() => Invalidate();
        public virtual void UpdateExtent() { }
        public virtual void StartTransaction() => Document?.StartTransaction();
        public virtual bool FinishTransaction(string name) => Document?.FinishTransaction(name) ?? false;
        public virtual bool AbortTransaction() => Document?.AbortTransaction() ?? false;
        public virtual bool CanUndo() => UndoManager?.CanUndo() ?? false;
        public virtual bool CanRedo() => UndoManager?.CanRedo() ?? false;
        public virtual void Undo() => UndoManager?.Undo();
        public virtual void Redo() => UndoManager?.Redo();
        public virtual bool CanEditCut() => CanEditCopy() && CanEditDelete();
        public virtual bool CanEditCopy() => !Selection.IsEmpty;
        public virtual bool CanEditPaste() => false;
        public virtual bool CanEditDelete() => !Selection.IsEmpty && AllowDelete;
        public virtual bool CanEditEdit() => false;
        public virtual void EditCut() { EditCopy(); EditDelete(); }
        public virtual void EditCopy() { }
        public virtual void EditPaste() { }
        public virtual void EditEdit(GoObject obj) { }
        public virtual void EditDelete() => DeleteSelection(Selection);
        public virtual void SelectAll() { if (Document != null) foreach (GoObject o in Document) Selection.Add(o); }
        public virtual void DeleteSelection(GoSelection sel)
        {
            System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
            SelectionDeleting?.Invoke(this, e);
            if (e.Cancel) return;
            foreach (GoObject o in sel.CopyArray()) { sel.Remove(o); if (o is IGoLink l) l.Unlink(); else o.Remove(); }
            SelectionDeleted?.Invoke(this, EventArgs.Empty);
        }
        public virtual void MoveSelection(GoSelection sel, SizeF offset, bool grid) { foreach (GoObject o in sel.CopyArray()) o.Position = new PointF(o.Left + offset.Width, o.Top + offset.Height); }
        public virtual IGoCollection CopySelection(GoSelection sel, SizeF offset, bool grid) => Document?.CopyFromCollection(sel);
        protected virtual void OnBackgroundContextClicked(GoInputEventArgs evt) { }
        protected virtual void OnBackgroundSingleClicked(GoInputEventArgs evt) => BackgroundSingleClicked?.Invoke(this, evt);
        protected virtual void OnBackgroundDoubleClicked(GoInputEventArgs evt) => BackgroundDoubleClicked?.Invoke(this, evt);
        protected virtual void OnObjectSingleClicked(GoObjectEventArgs evt) { }
        protected virtual void OnObjectDoubleClicked(GoObjectEventArgs evt) => ObjectDoubleClicked?.Invoke(this, evt);
        protected virtual void OnObjectContextClicked(GoObjectEventArgs evt) => ObjectContextClicked?.Invoke(this, evt);
        protected virtual void OnLinkCreated(GoSelectionEventArgs evt) => LinkCreated?.Invoke(this, evt);
        protected virtual void OnLinkRelinked(GoSelectionEventArgs evt) => LinkRelinked?.Invoke(this, evt);
        protected virtual void OnSelectionMoved(EventArgs evt) => SelectionMoved?.Invoke(this, evt);
        protected virtual void OnSelectionCopied(EventArgs evt) => SelectionCopied?.Invoke(this, evt);
        protected virtual void OnExternalObjectsDropped(GoInputEventArgs evt) => ExternalObjectsDropped?.Invoke(this, evt);
        protected virtual void PaintBackgroundDecoration(Graphics g, RectangleF clipRect) { }
        protected virtual void DoInternalDrop(DragEventArgs evt) { }
        protected virtual void DoExternalDrop(DragEventArgs evt) { }
        public event GoInputEventHandler BackgroundSingleClicked, BackgroundDoubleClicked, BackgroundHover, ExternalObjectsDropped;
        public event GoObjectEventHandler ObjectDoubleClicked, ObjectContextClicked, ObjectHover, ObjectEnterLeave, ObjectResized, ObjectEdited;
        public event GoSelectionEventHandler LinkCreated, LinkRelinked;
        public event EventHandler SelectionMoved, SelectionCopied, SelectionDeleted, SelectionStarting, SelectionFinished, ClipboardPasted, DocScaleChanged, DocPositionChanged;
        public event System.ComponentModel.CancelEventHandler SelectionDeleting, ClipboardCopying;
    }

    public class GoPalette : GoView
    {
        public virtual bool AutomaticLayout { get; set; } = true;
        public virtual SizeF GridCellSize2 { get; set; }
        public virtual System.Windows.Forms.Orientation Orientation { get; set; } = System.Windows.Forms.Orientation.Vertical;
        public virtual string Title { get; set; }
        public virtual bool AlignsSelectionObject { get; set; }
        public virtual void LayoutItems() { }
    }
}
