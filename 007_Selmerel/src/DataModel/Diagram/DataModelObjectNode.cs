/*
 * Draws one database meta object as an entity node in the data model diagram, with its elements as
 * rows. The constructor copies the document's ShowDataTypes flag, then RefreshObject stores the
 * meta and calls Initialize, so MakeItem already sees the flag when the rows are built. Initialize
 * picks the normal entity layout or, when the meta is not valid, a greyed error layout.
 * LayoutChildren keeps the error icon in the body's bottom right corner. VisualInfo turns the
 * bounds into document-relative values for saving and applies saved bounds and expand state back.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Northwoods.Go;

namespace Selmerel.DataModel.Diagram
{
    [Serializable]
    public class DataModelObjectNode : EntityNodeShape, ICollapsable
    {
        private const string _HighlightName = "highlight";
        private GoRoundedRectangle _HighlightBox;
        internal bool _Hightlight;
        private DbMetaObject _Meta;
        private bool _ShowDataTypes;

        public DataModelObjectNode(DbMetaObject meta, DiagramDocumentDataModel document)
        {
            this.Copyable = false;

            // Must be set before RefreshObject, because Initialize builds the element rows through
            // MakeItem, which reads this flag.
            this.ShowDataTypes = document.ShowDataTypes;

            this.RefreshObject(meta, document);
        }

        public bool ShowDataTypes
        {
            get
            {
                return _ShowDataTypes;
            }

            set
            {
                _ShowDataTypes = value;
            }
        }

        [XmlIgnore]
        public DbMetaObject Meta
        {
            get
            {
                return _Meta;
            }

            set
            {
                _Meta = value;
            }
        }

        /// <summary>
        /// The getter subtracts the document's origin: a node at X=150 in a document whose bounds
        /// start at X=50 is reported at X=100. The setter assigns the saved bounds as they are.
        /// </summary>
        public VisualInfoObject VisualInfo
        {
            get
            {
                var bounds = this.Bounds;
                bounds.X -= this.Document.Bounds.X;
                bounds.Y -= this.Document.Bounds.Y;

                return new VisualInfoObject(
                    this.Text,
                    bounds,
                    this.IsExpanded,
                    this.AreAttributesExpanded);
            }

            set
            {
                this.Bounds = value.Bounds;
                if (value.IsExpanded)
                    this.Expand();
                else
                    this.Collapse();

                // When IsAttributeExpanded is false nothing is called, so the attribute section
                // keeps whatever state it already had.
                if (value.IsAttributeExpanded)
                    this.ExpandAttributes();

                this.InvalidBounds = true;
            }
        }

        /// <summary>
        /// Does nothing when there is no child named "highlight", and then the field keeps its old
        /// value. Otherwise the pen change bypasses the undo manager, so highlighting is not
        /// recorded as an undoable edit.
        /// </summary>
        internal bool HighLight
        {
            get
            {
                return _Hightlight;
            }

            set
            {
                var shape = this.FindChild(_HighlightName) as GoShape;
                if (shape == null)
                    return;

                shape.SkipsUndoManager = true;

                _Hightlight = value;

                if (value)
                    shape.Pen = new Pen(Color.Yellow, 5f);
                else
                    shape.Pen = null;

                shape.SkipsUndoManager = false;

                this.InvalidBounds = true;
            }
        }

        /// <summary>
        /// Through ICollapsable, expand and collapse act only on the attribute rows, not on the
        /// node as a whole.
        /// </summary>
        void ICollapsable.Expand()
        {
            this.ExpandAttributes();
        }

        void ICollapsable.Collapse()
        {
            this.CollapseAttributes();
        }

        /// <summary>
        /// The meta is stored before Initialize because the override reads Meta.IsValid. The
        /// provider comes from the model's DbInfo and is handed on to MakeItem for the column type
        /// text.
        /// </summary>
        public void RefreshObject(DbMetaObject meta, DiagramDocumentDataModel document)
        {
            _Meta = meta;

            var provider = document.DataModel.DbInfo.GetProvider();
            this.Initialize(provider, meta.Name, meta.Elements);
        }

        /// <summary>
        /// For an invalid meta the base initialization is skipped and the node shows only its name.
        /// A new highlight rectangle with no pen and no brush is created on every call.
        /// </summary>
        public override void Initialize(IDbProvider provider, string name, DbMetaElementList elements)
        {
            if (this.Meta.IsValid)
                base.Initialize(provider, name, elements);
            else
                this.InitializeErrorNode(name);

            _HighlightBox = new GoRoundedRectangle();
            _HighlightBox.Selectable = false;
            _HighlightBox.Pen = null;
            _HighlightBox.Brush = null;
            _HighlightBox.Corner = new Size(5, 5);
        }

        /// <summary>
        /// Returns early while Initializing, so children are not placed partway through
        /// construction. The error icon is placed after the base layout, so its position follows
        /// the final body bounds.
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
        {
            if (this.Initializing)
                return;

            base.LayoutChildren(childchanged);

            if (this.Meta != null && !this.Meta.IsValid)
                this.LayoutErrorChildren(childchanged);

            var hightLight = this.FindChild(_HighlightName);
            if (_HighlightBox != null)
                _HighlightBox.Bounds = this.Bounds;
        }

        /// <summary>
        /// Expects the error icon to be the last child, which InitializeErrorNode ensures by adding
        /// it at the end. Any other kind of last child is left where it is.
        /// </summary>
        private void LayoutErrorChildren(GoObject childchanged)
        {
            var error = this.Last;
            if (error is GoImage)
                error.Position = new PointF(
                    this.MyBody.Left + this.MyBody.Width - error.Width,
                    this.MyBody.Top + this.MyBody.Height - error.Height);
        }

        /// <summary>
        /// Updates are suspended while the rows are cleared. The document's change handler ignores
        /// element removals from a node with SuspendsUpdates set, so clearing the rows here does
        /// not delete those elements from the model. The GoImage check stops a second icon from
        /// being added when the node is initialized again.
        /// </summary>
        private void InitializeErrorNode(string name)
        {
            this.Label.Text = name;
            this.Label.TextColor = Color.DarkGray;
            this.SuspendsUpdates = true;
            this.Attributes.Clear();
            this.Attributes.Visible = false;
            this.AttributesSection.Visible = false;
            if (!(this.Last is GoImage))
            {
                GoImage image = new GoImage();
                image.Image = WinFormsIconManager.GetImage("ProcessError");
                image.Height = 16;
                image.Width = 16;
                image.Editable = false;
                image.Movable = false;
                image.Selectable = false;
                image.Bounds = new RectangleF(this.Width - 16, this.Height - 16, 16, 16);
                this.Add(image);
            }

            this.SuspendsUpdates = false;
            this.StartColor = Color.White;
            this.EndColor = Color.White;
        }

        /// <summary>
        /// A primary key takes priority over a foreign key, so a column that is both shows the
        /// primary key image. With ShowDataTypes on, if the provider returns "INT" for column Id,
        /// the row reads "Id [int]".
        /// </summary>
        public override ClassDiagramNodeItem MakeItem(IDbProvider provider, DbMetaElement element)
        {
            string image = string.Empty;
            if (element.IsPrimaryKey)
                image = "PrimaryKey";
            else if (element.IsForeignKey)
                image = "ForeignKey";
            else
                image = "New.Image";

            var item = new DataModelElementNode();
            var text = element.Name;
            if (this.ShowDataTypes)
            {
                text += " [" + provider.GetColumnTypeString(element).ToLower() + "]";
            }

            item.Init(image, text);
            item.Meta = element;
            return item;
        }

        /// <summary>
        /// Losing the selection always clears the yellow highlight pen.
        /// </summary>
        public override void OnLostSelection(GoSelection sel)
        {
            base.OnLostSelection(sel);
            this.HighLight = false;
        }
    }
}
