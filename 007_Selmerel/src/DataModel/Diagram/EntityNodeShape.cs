/*
 * Draws a database entity as a GoDiagram box node whose body is a gradient-filled list. The list
 * holds a header (name and description) and a collapsible attributes section made of icon-and-text
 * rows built from metadata elements. Collapsing removes the attributes section from the body and
 * keeps it in a saved field, and expanding adds it back. Width changes flow from the node to the
 * header texts, to each section, and on to each row. Changes made through ItemWidth are recorded
 * with a custom hint that ChangeValue uses on undo and redo. LinearGradientListGroup builds its
 * gradient brush lazily and drops it whenever its bounds or colors change.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go;
using System.Collections.Generic;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Persistence;
using Selmerel.Core;

namespace Selmerel.DataModel.Diagram
{
    [Serializable()]
    public class EntityNodeShape : GoBoxNode, IGoCollapsible
    {
        public EntityNodeShape()
            : base()
        {
            // The port has no visible style or margin, so links attach to the node's edge. Link
            // points are spread so that several links do not meet at one spot. Duplicate links and
            // links back to the same node are allowed.
            this.Port.Style = GoPortStyle.None;
            this.PortBorderMargin = new SizeF(0, 0);
            this.LinkPointsSpread = true;
            this.Port.IsValidDuplicateLinks = true;
            this.Port.IsValidSelfNode = true;
        }

        /// <summary>
        /// Sub-hint that marks item-width changes in undo records; ChangeValue recognizes it.
        /// </summary>
        public const int ChangedItemWidth = 12321;

        /// <summary>
        /// Reads the inner list's own expanded state, unlike IsExpanded, which checks whether the
        /// section is in the body at all.
        /// </summary>
        public bool AreAttributesExpanded
        {
            get { return _Atts.IsExpanded; }
        }

        protected LinearGradientListGroup MyBody
        {
            get { return Body as LinearGradientListGroup; }
        }

        public Color StartColor
        {
            get { return MyBody.StartColor; }
            set { MyBody.StartColor = value; }
        }

        public Color EndColor
        {
            get { return MyBody.EndColor; }
            set { MyBody.EndColor = value; }
        }

        protected GoListGroup HeaderSection
        {
            // CreateBody adds the header first, so it is always body[0]; within it, the label is
            // [0] and the description is [1].
            get { return (GoListGroup)MyBody[0]; }
        }

        public override GoText Label
        {
            get { return (GoText)(HeaderSection[0]); }
            set { (HeaderSection[0]) = value; }
        }

        public GoText Description
        {
            get { return (GoText)(HeaderSection[1]); }
        }

        protected ClassDiagramNodeItemList AttributesSection
        {
            get
            {
                // After Collapse the body holds only the header (Count 1), so the section is read
                // from the saved field instead.
                if (MyBody.Count < 2)
                    return mySavedAttributesSection as ClassDiagramNodeItemList;

                return (ClassDiagramNodeItemList)MyBody[1];
            }
        }

        public GoText AttributesLabel
        {
            get { return AttributesSection.Label; }
        }

        public GoListGroup Attributes
        {
            get { return AttributesSection.List; }
        }

        protected ClassDiagramNodeItemList OperationsSection
        {
            get { return (ClassDiagramNodeItemList)MyBody[2]; }
        }

        public GoText OperationsLabel
        {
            get { return OperationsSection.Label; }
        }

        public GoListGroup Operations
        {
            get { return OperationsSection.List; }
        }

        /// <summary>
        /// -1 means no width has been set yet.
        /// </summary>
        private float myItemWidth = -1;

        public float ItemWidth
        {
            get { return myItemWidth; }
            set
            {
                var old = myItemWidth;
                // Values below 50, the same minimum that DoResize enforces, and unchanged values
                // are ignored. For example, setting 40 does nothing, and setting 120 after 100
                // resizes and records the change from 100 to 120.
                if (old != value && value >= 50)
                {
                    SetItemWidth(value);
                    // MakeRect packs each width into a rectangle value, which e.GetFloat reads
                    // back in ChangeValue.
                    Changed(ChangedItemWidth, 0, null, MakeRect(old), 0, null, MakeRect(value));
                }
            }
        }

        public bool Collapsible
        {
            get { return true; }
            // Assignments are ignored, so the node always reports itself as collapsible.
            set { /* immutable */ }
        }

        /// <summary>
        /// Fold one part of Body (usually Body[1] or Body[0])
        /// </summary>
        public void Collapse()
        {
            // The section is saved before it is removed, so Expand can put the same object back.
            mySavedAttributesSection = AttributesSection;
            MyBody.Remove(mySavedAttributesSection);
        }

        /// <summary>
        /// Expand one part of Body (usually Body[1] or Body[0])
        /// </summary>
        public void Expand()
        {
            // Expand with nothing saved, for example without a prior Collapse, does nothing.
            if (mySavedAttributesSection == null)
                return;
            // The body then holds only the header, so the re-added section lands at index 1 again,
            // where AttributesSection expects it.
            MyBody.Add(mySavedAttributesSection);
            mySavedAttributesSection = null;
        }

        /// <summary>
        /// Gets boolean value expressing one collapsible part is expanded.
        /// </summary>
        public bool IsExpanded
        {
            // True whenever the body holds more than the header, that is, while the attributes
            // section is attached.
            get { return MyBody.Count > 1; }
        }

        public virtual void Initialize(IDbProvider provider, string name, DbMetaElementList elements)
        {
            // initializes a new ClassDiagramNode with name and list of attributes
            Label.Text = name;
            // Updates are suspended around Clear so that removing the old rows raises no change
            // notifications.
            SuspendsUpdates = true;
            Attributes.Clear();
            SuspendsUpdates = false;
            // The brush runs from the body's top-left to its top-right, so this colors the node
            // light steel blue on the left fading to white on the right.
            StartColor = Color.LightSteelBlue;
            EndColor = Color.White;
            AttributesLabel.Text = "Attributes";

            foreach (DbMetaElement element in elements)
            {
                MakeItem(provider, element);
                // Each metadata element becomes one row in the attributes list, in the element
                // list's order.
                Attributes.Add(MakeItem(provider, element));
            }
        }

        /// <summary>
        /// Makes ClassDiagramNodeItem from metaElement with image specified by metaElement.
        /// </summary>
        public virtual ClassDiagramNodeItem MakeItem(IDbProvider provider, DbMetaElement element)
        {
            var imageName = string.Empty;

            // Primary key is checked first, so a column that is both a primary and a foreign key
            // gets the PrimaryKey icon.
            if (element.IsPrimaryKey)
                imageName = "PrimaryKey";
            else if (element.IsForeignKey)
                imageName = "ForeignKey";
            else
                imageName = "New.Image";

            var item = new ClassDiagramNodeItem();
            // The row text is the column name, a space, then the provider's type string for that
            // column.
            item.Init(imageName, element.Name + " " + provider.GetColumnTypeString(element));
            return item;
        }

        protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env)
        {
            // While collapsed, the attributes section is not a child of the body, so the base copy
            // would miss it. Copying it through env keeps a collapsed copy expandable.
            base.CopyChildren(newgroup, env);
            ((EntityNodeShape)newgroup).mySavedAttributesSection = env.Copy(mySavedAttributesSection);
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            // no points in laying over if it's just starting to load
            if (Initializing)
                return;
            // After the base layout, the last child is moved only if it is a collapsible handle.
            base.LayoutChildren(childchanged);
            // For example, with body Left 0, Width 200, handle Width 10 and Corner 4x4, the handle
            // goes to X 186 and to the body's Top plus 4.
            var handle = Last;

            // adjust position of handle
            if (handle as GoCollapsibleHandle != null && MyBody != null)
                handle.Position = new PointF(
                    MyBody.Left + MyBody.Width - handle.Width - MyBody.Corner.Width,
                    MyBody.Top + MyBody.Corner.Height
                );
        }

        #region " Creation "

        /// <summary>
        /// A direct reference to the attributes section that stays valid while the section is
        /// detached from the body.
        /// </summary>
        private ClassDiagramNodeItemList _Atts;
        private GoObject mySavedAttributesSection;

        protected override GoObject CreateBody()
        {
            // The header and attributes section are added in this order, which fixes the body
            // indexes that HeaderSection and AttributesSection rely on.
            var shape = new LinearGradientListGroup
            {
                Selectable = false,
                BorderPen = Pens.Black,
                LinePen = new Pen(Color.Black, 2),
                Spacing = 2,
                TopLeftMargin = new SizeF(0, 2),
                BottomRightMargin = new SizeF(0, 2),
                Corner = new SizeF(4, 4)
            };

            // Create the header Node.
            var header = new GoListGroup();

            header.Selectable = false;

            var headerLabel = new GoText();

            // Placeholder text that Initialize replaces with the entity name.
            headerLabel.Text = "Class";
            headerLabel.Selectable = false;
            headerLabel.Bold = true;
            headerLabel.FontSize = 11;

            header.Add(headerLabel);

            var headerDescription = new GoText();

            headerDescription.Selectable = false;
            headerDescription.FontSize = 11;
            // Only the description wraps; the label keeps to one line.
            headerDescription.Wrapping = true;

            header.Add(headerDescription);
            shape.Add(header);

            // Create attributes section with that sample class attribute document object
            var attributes = new ClassDiagramNodeItemList();

            attributes.Text = "Attributes";
            attributes.Selectable = false;
            shape.Add(attributes);
            _Atts = attributes;

            return shape;
        }

        #endregion

        public void ExpandAttributes()
        {
            // The section is re-attached to the body first, then its list is shown.
            Expand();
            _Atts.Expand();
        }

        public void CollapseAttributes()
        {
            // The section is detached from the body and its list hidden, so it is collapsed both
            // ways when ExpandAttributes runs later.
            Collapse();
            _Atts.Collapse();
        }

        public void DoResize(GoView view)
        {
        }

        public override void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max)
        {
            // Nothing changes unless the node is reshapable.
            if (Reshapable)
            {
                // compute how big Body and Label would be, call it r
                var r = ComputeResize(origRect, newPoint, whichHandle, new SizeF(50, min.Height), max, true);

                // resizes from the left edge move the left side of the node
                switch (whichHandle)
                {
                    // Resizing from any left handle moves the node's left edge; the other handles
                    // keep it in place.
                    case TopLeft:
                    case MiddleLeft:
                    case BottomLeft:
                        Left = r.Left;
                        break;
                }

                // indentation of the outer items
                var m = this.PortBorderMargin;
                // The handle column is subtracted only while expanded. For example, r.Width 200
                // with zero margins gives 200 - 0 - 12 = 188.
                var sideWidth = ClassDiagramNodeItemList.HandleSize.Width + 2; // handle + spacing
                SetItemWidth(r.Width - m.Width * 2 - (IsExpanded ? sideWidth : 0));
            }
        }

        public virtual void SetItemWidth(float w)
        {
            // The field is set directly, bypassing the ItemWidth setter's minimum check and undo
            // record.
            myItemWidth = w;

            foreach (var e in HeaderSection)
            {
                var item = e as GoText;
                if (item != null)
                {
                    // Header texts wrap and trim with an ellipsis at the item width.
                    item.WrappingWidth = ItemWidth;
                    item.Width = ItemWidth;
                    item.StringTrimming = StringTrimming.EllipsisCharacter;
                }
            }

            foreach (var e in MyBody)
            {
                // Only body children that are ClassDiagramNodeItemList sections are resized; the
                // header is handled above.
                var item = e as ClassDiagramNodeItemList;
                if (item != null)
                    item.SetItemWidth(ItemWidth);
            }
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            if (e.SubHint == ChangedItemWidth)
            {
                // Only the stored width is restored from the record; every other hint goes to the
                // base class.
                myItemWidth = e.GetFloat(undo);
            }
            else
            {
                base.ChangeValue(e, undo);
            }
        }
    }

    #region " ClassDiagramNodeList class "

    /// <summary>
    /// A collapsible section whose children are in fixed order: a collapse handle [0], a text label
    /// [1] and a list of rows [2]. Collapsing shows the label and hides the list; expanding does
    /// the reverse.
    /// </summary>
    [Serializable]
    public class ClassDiagramNodeItemList : GoGroup, IGoCollapsible, IGoLabeledNode
    {
        public const float Spacing = 2;
        /// <summary>
        /// EntityNodeShape also uses this size to reserve the handle column when it sets item
        /// widths.
        /// </summary>
        public static readonly SizeF HandleSize = new SizeF(10, 10);
        public ClassDiagramNodeItemList()
            : base()
        {
            Resizable = false;
            var handle = new GoCollapsibleHandle();
            handle.Size = HandleSize;
            handle.Brush = Brushes.WhiteSmoke;
            Add(handle);
            var label = new GoText();
            label.Selectable = false;
            Add(label);
            var list = new GoListGroup();
            list.Selectable = false;
            Add(list);
            // Every new section starts collapsed, showing only its label.
            Collapse();
        }

        public GoListGroup List
        {
            get { return this[2] as GoListGroup; }
        }

        public bool Collapsible
        {
            get { return true; }
            set { /* immutable */ }
        }

        /// <summary>
        /// Fold one part of Body (usually Body[1] or Body[0])
        /// </summary>
        public void Collapse()
        {
            Label.Visible = true;
            Label.Printable = true;
            List.Visible = false;
            List.Printable = false;
            // Marking the bounds invalid makes them recomputed from ComputeBounds, which depends
            // on the new visibility.
            this.InvalidBounds = true;
            this.LayoutChildren(null);
        }

        /// <summary>
        /// Expand one part of Body (usually Body[1] or Body[0])
        /// </summary>
        public void Expand()
        {
            Label.Visible = false;
            Label.Printable = false;
            List.Visible = true;
            List.Printable = true;
            this.InvalidBounds = true;
            this.LayoutChildren(null);
        }

        /// <summary>
        /// Gets boolean value expressing one collapsible part is expanded.
        /// </summary>
        public bool IsExpanded
        {
            // Requires all three children, so a section that is still being built never counts as
            // expanded.
            get { return Count > 2 && List.Visible; }
        }

        public GoText Label
        {
            get { return this[1] as GoText; }
        }

        public string Text
        {
            get { return Label.Text; }
            set { Label.Text = value; }
        }

        public override void Paint(Graphics g, GoView view)
        {
            // The white fill behind an expanded list hides the body's gradient under the rows.
            if (IsExpanded)
                g.FillRectangle(Brushes.White, Bounds);

            base.Paint(g, view);
        }

        protected override RectangleF ComputeBounds()
        {
            if (IsExpanded)
                return base.ComputeBounds();

            // When collapsed, the bounds cover only the handle and label, so the hidden list does
            // not enlarge the section.
            if (Count > 1)
                return RectangleF.Union(this[0].Bounds, this[1].Bounds);

            return Bounds;
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            if (Initializing)
                return;

            base.LayoutChildren(childchanged);

            if (Count > 2)
            {
                var handle = this[0];

                // The label sits Spacing to the right of the handle, aligned with its top. For
                // example, handle Right 10 gives X 12.
                Label.Position = new PointF(handle.Right + Spacing, handle.Top);

                // The list goes under a visible label, or takes the label's place at the handle's
                // top when the label is hidden.
                if (Label.Visible)
                    List.Position = new PointF(handle.Right + Spacing, Label.Bottom);
                else
                    List.Position = new PointF(handle.Right + Spacing, handle.Top);
            }
        }

        public virtual void SetItemWidth(float w)
        {
            Label.Width = w;
            Label.StringTrimming = StringTrimming.EllipsisCharacter;

            // The list's margins are taken off the row width. For example, a width of 188 with 2
            // on each side gives rows 184.
            w -= List.TopLeftMargin.Width;
            w -= List.BottomRightMargin.Width;

            foreach (var e in List)
            {
                // Rows are resized through their own SetItemWidth; plain texts in the list are
                // just set to the width and trimmed.
                var item = e as ClassDiagramNodeItem;

                if (item != null)
                    item.SetItemWidth(w);
                else
                {
                    var text = e as GoText;
                    if (text != null)
                    {
                        text.Width = w;
                        text.StringTrimming = StringTrimming.EllipsisCharacter;
                    }
                }
            }
        }
    }

    #endregion

    #region " ClassDiagramNodeItem class "

    /// <summary>
    /// One attribute row made of an icon [0] and a text [1]. Clicking the row selects it, and
    /// dragging it drags its node; it cannot be deleted on its own.
    /// </summary>
    [Serializable]
    public class ClassDiagramNodeItem : GoGroup, IGoLabeledNode
    {
        public ClassDiagramNodeItem()
        {
            Selectable = true;
            Deletable = false;
            DragsNode = true;
        }

        public override GoObject SelectionObject
        {
            get
            {
                // The text child is the selection target, so the highlight covers the text rather
                // than the icon.
                if (Count >= 2)
                    return this[1];

                return this; // shouldn't happen
            }
        }

        public GoText Label
        {
            get { return this[1] as GoText; }
        }

        public string Text
        {
            get { return Label.Text; }
            set { Label.Text = value; }
        }

        public void Init(string imgname, string s)
        {
            var image = new GoImage();
            // The icon is looked up by name, for example "PrimaryKey" from
            // EntityNodeShape.MakeItem, and fixed at 16x16 with no rescaling.
            image.Image = Selmerel.WindowsControls.WinFormsIconManager.GetImage(imgname);
            image.Selectable = false;
            image.AutoRescales = false;
            image.Size = new SizeF(16, 16);
            Add(image);

            var label = new GoText();
            label.Selectable = false;
            label.BackgroundColor = Color.LightSteelBlue;
            label.BackgroundOpaqueWhenSelected = true;
            label.Text = s;
            Add(label);
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            // Ignore if Initializing
            if (Initializing)
                return;

            if (Count >= 2)
            {
                // position scheme:
                // image and text are placed side by side, vertically centered on each other

                var r = Bounds;
                var image = this[0];
                var label = this[1];

                // The taller child is anchored at the row's top-left, and the other is centered on
                // it vertically. For example, a 16-high icon with a 14-high text puts the icon at
                // the row's top-left and the text's middle-left at the icon's middle-right.
                if (image.Height >= label.Height)
                {
                    image.Position = r.Location;
                    label.SetSpotLocation(MiddleLeft, image, MiddleRight);
                }
                else
                {
                    label.Position = new PointF(r.X + image.Width, r.Y);
                    image.SetSpotLocation(MiddleRight, label, MiddleLeft);
                }
            }
        }

        public virtual void SetItemWidth(float w)
        {
            var image = this[0];
            var text = this[1] as GoText;

            if (text != null)
            {
                // The icon's width comes off the text. For example, a width of 184 with a 16-wide
                // icon leaves 168 for the text.
                w -= image.Width;
                text.Width = w;
                text.StringTrimming = StringTrimming.EllipsisCharacter;
            }
        }
    }

    #endregion

    #region " LinearGradientListGroup class "

    [Serializable]
    public class LinearGradientListGroup : GoListGroup
    {
        /// <summary>
        /// Sub-hints for color changes in undo records, handled in ChangeValue.
        /// </summary>
        public const int ChangedStartColor = 12412;
        public const int ChangedEndColor = 12413;
        private Color myEndColor = Color.Gray;
        private Color myStartColor = Color.White;
        /// <summary>
        /// The brush is not serialized; the Brush getter rebuilds it from the colors and current
        /// position when it is needed.
        /// </summary>
        [NonSerialized] private Brush myBrush;

        public override RectangleF Bounds
        {
            get { return base.Bounds; }
            set
            {
                base.Bounds = value;
                // The gradient endpoints depend on position, so any bounds change drops the cached
                // brush.
                ResetBrush();
            }
        }

        public override Brush Brush
        {
            get
            {
                if (myBrush == null)
                {
                    myBrush = new LinearGradientBrush(GetSpotLocation(GoObject.TopLeft), GetSpotLocation(GoObject.TopRight), StartColor, EndColor);
                }
                return myBrush;
            }
            // Assignments are ignored; the gradient is always derived from StartColor and
            // EndColor.
            set { }
        }

        public Color StartColor
        {
            get { return myStartColor; }
            set
            {
                var old = myStartColor;
                // Only a real change rebuilds the brush and records the old and new colors for
                // undo.
                if (old != value)
                {
                    myStartColor = value;
                    ResetBrush();
                    Changed(ChangedStartColor, 0, old, GoObject.NullRect, 0, value, GoObject.NullRect);
                }
            }
        }

        public Color EndColor
        {
            get { return myEndColor; }
            set
            {
                var old = myEndColor;
                if (old != value)
                {
                    myEndColor = value;
                    ResetBrush();
                    Changed(ChangedEndColor, 0, old, GoObject.NullRect, 0, value, GoObject.NullRect);
                }
            }
        }

        private void ResetBrush()
        {
            myBrush = null;
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            switch (e.SubHint)
            {
                case GoObject.ChangedBounds:
                    base.ChangeValue(e, undo);
                    // Undoing or redoing a bounds change also drops the brush so the gradient
                    // follows the restored position.
                    ResetBrush();
                    break;
                case ChangedStartColor:
                    // Colors are restored through the properties, which also reset the brush.
                    StartColor = (Color)e.GetValue(undo);
                    break;
                case ChangedEndColor:
                    EndColor = (Color)e.GetValue(undo);
                    break;
                default:
                    base.ChangeValue(e, undo);
                    break;
            }
        }
    }

    #endregion
}
