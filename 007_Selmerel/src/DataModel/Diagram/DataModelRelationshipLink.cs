/*
 * Draws a DbRelationship as a link between two entity nodes, with the relationship's parent alias
 * as the middle label. The relationship is kept in UserObject. Refresh reads it again to set the
 * label text, the label visibility from the owning document, and a blue pen that is dashed for
 * optional relationships and solid for the others. The second constructor finds both end nodes by
 * their displayed name before it connects the ports.
 */
using System.Drawing;
using Northwoods.Go;
using Selmerel.Core;
using System.Drawing.Drawing2D;
using Selmerel.WindowsControls;

namespace Selmerel.DataModel.Diagram
{
    [System.Serializable]
    public class DataModelRelationshipLink : LabeledRelationshipLink
    {
        public DataModelRelationshipLink()
        {
            // Label is a cast of MidLabel, so the text object must exist before Refresh or
            // ShowLabels is used.
            this.MidLabel = new GoText();
            this.InitializeLabelProperties();
        }

        public DataModelRelationshipLink(
            GoDocument document,
            DbDataModel model,
            DbRelationship relationship) : this()
        {
            // Both end nodes must already be in the document, because Port is read straight from
            // the lookup result. RefreshDocument ensures this by refreshing objects before
            // relationships.
            var parentNode = this.GetMetaObject(document, relationship.ParentObjectName);
            this.FromPort = parentNode.Port;
            var childNode = this.GetMetaObject(document, relationship.ChildObjectName);
            this.ToPort = childNode.Port;


            this.UserObject = relationship;
            // A relationship from a table to itself is drawn with a Bezier stroke.
            if (this.RealLink.IsSelfLoop)
                this.RealLink.Style = GoStrokeStyle.Bezier;

            this.Refresh();
        }

        protected GoText Label
        {
            get { return this.MidLabel as GoText; }
        }

        public bool ShowLabels
        {
            get
            {
                return this.Label.Visible;
            }

            set
            {
                this.Label.Visible = value;
            }
        }

        protected DiagramDocumentDataModel LinkDocument
        {
            get
            {
                return this.Document as DiagramDocumentDataModel;
            }
        }

        protected DiagramViewDataModel LinkView
        {
            get
            {
                return this.View as DiagramViewDataModel;
            }
        }

        /// <summary>
        /// The setter calls Refresh, so the label and pen follow the new relationship at once.
        /// </summary>
        public DbRelationship Relationship
        {
            get
            {
                return this.UserObject as DbRelationship;
            }

            set
            {
                this.UserObject = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Only the parent alias is reported, and the setter ignores the value it is given.
        /// </summary>
        public VisualInfoRelationship VisualInfo
        {
            get
            {
                return new VisualInfoRelationship(this.Relationship.ParentAlias, null);
            }

            set
            {
            }
        }

        private void InitializeLabelProperties()
        {
        }

        /// <summary>
        /// Scans the top-level objects in order and returns the first entity node whose Text equals
        /// the name exactly, or null if none does.
        /// </summary>
        private DataModelObjectNode GetMetaObject(GoDocument document, string name)
        {
            foreach (GoObject obj in document)
            {
                if (obj is DataModelObjectNode)
                {
                    var node = (DataModelObjectNode)obj;
                    if (node.Text == name)
                        return node;
                }
            }

            return null;
        }

        public void Refresh()
        {
            this.Label.Text = this.Relationship != null ? this.Relationship.ParentAlias : string.Empty;
            // Labels stay hidden while the link is not in a DiagramDocumentDataModel.
            this.ShowLabels = this.LinkDocument != null ? this.LinkDocument.ShowLabels : false;

            if (this.Relationship != null && this.Relationship.RelationshipType == RelationshipType.HasOptional)
            {
                this.PenColor = Color.Blue;
                this.Pen.DashStyle = DashStyle.Dash;
            }
            else
            {
                this.PenColor = Color.Blue;
                this.Pen.DashStyle = DashStyle.Solid;
            }
        }
    }
}
