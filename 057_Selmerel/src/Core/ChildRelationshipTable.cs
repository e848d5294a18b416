/*
 * Renders a Child Relationships HTML panel and appends it to a shared StringBuilder. The panel
 * holds one table row per FlowDocumentItemRelationship, and each row links to the child's page.
 * Each boolean flag turns one column on or off. The header code and the row code test the same
 * flags in the same order, so every cell stays under its heading. The relationship list comes from
 * the two-argument constructor or from SetFlowDocumentItems, and it must be non-null before
 * Generate runs. Business output hides the whole panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Text;
using Selmerel.Transfer;

namespace Selmerel.Core
{
    [Serializable]
    public class ChildRelationshipTable : TableDocumentBase
    {
        /// <summary>
        /// Heading markup, written between the panel's opening div and its body div.
        /// </summary>
        private const string ChildRelationships = @"<div class=""dw-panel-heading panel-heading"">Child Relationships</div>";

        #region Configuration Items
        /// <summary>
        /// Master switch: when false, Generate writes nothing, whatever the column flags below say.
        /// TweakForBusinessDocument clears it.
        /// </summary>
        public bool IsChildRelationShipTableIncluded { get; set; } = true;
        /// <summary>
        /// Each flag from here on controls one header cell and the matching data cell in every row.
        /// All start true, so a freshly built instance shows every column.
        /// </summary>
        public bool ForeignTableIncluded { get; set; } = true;
        public bool ForeignKeyFieldIncluded { get; set; } = true;
        public bool ParentKeyFieldIncluded { get; set; } = true;
        public bool ChildAliasIncluded { get; set; } = true;
        public bool ParentAliasIncluded { get; set; } = true;
        public bool ConstraintNameIncluded { get; set; } = true;
        public bool ParentToChildVerbIncluded { get; set; } = true;
        public bool ChildToParentVerbIncluded { get; set; } = true;
        public bool IsMendatoryIncluded { get; set; } = true;
        public bool IsIdentifyingIncluded { get; set; } = true;
        #endregion

        #region Constructor
        /// <summary>
        /// XmlSerializer requires a public parameterless constructor. An instance built this way
        /// has no table and no relationship list until its properties are set.
        /// </summary>
        public ChildRelationshipTable()
        {
        }
        #endregion

        public ChildRelationshipTable(DataModelItemDataEntityTable table) : base(table)
        {
        }

        public ChildRelationshipTable(DataModelItemDataEntityTable table, List<FlowDocumentItemRelationship> _childRelationShips)
        :base(table)
        {
            // Stores the caller's list reference, which is read only when Generate runs; Generate
            // needs it to be non-null.
            ChildRelationShips = _childRelationShips;
        }


        public List<FlowDocumentItemRelationship> ChildRelationShips { get; set; }

        /// <summary>
        /// The argument must be a List&lt;FlowDocumentItemRelationship&gt;; any other type makes
        /// the cast throw InvalidCastException, while null is accepted and leaves the list null.
        /// </summary>
        public override void SetFlowDocumentItems(object FlowItemList)
        {
            ChildRelationShips = (List<FlowDocumentItemRelationship>)FlowItemList;
        }

        #region Methods

        public override void Generate(System.Text.StringBuilder htmltext)
        {
            if (IsChildRelationShipTableIncluded == false)
            {
                return;
            }
            htmltext.Append(startPanelDefaultDiv);
            htmltext.Append(ChildRelationships);
            htmltext.Append(startPanelBodyDiv);
            htmltext.Append(startEntitiesObjectstable);
            htmltext.Append("<tr>\n");
            // Header cells are emitted in the same flag order as the row cells below; reordering
            // one block without the other shifts values under the wrong headings.
            if (ForeignTableIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Child Table"));

            if (ForeignKeyFieldIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Child Key"));

            if (ParentKeyFieldIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Parent Key"));

            if (ChildAliasIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Child Alias"));

            if (ParentAliasIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Parent Alias"));

            if (ConstraintNameIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Constraint Name"));

            if (ParentToChildVerbIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Parent to Child Verb"));

            if (ChildToParentVerbIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Child to Parent Verb"));

            if (IsMendatoryIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Is Mandatory"));

            if (IsIdentifyingIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Is Identifying"));

            htmltext.Append("</tr>\n");
            htmltext.Append(tableHeadEnd);
            htmltext.Append(tableBodyStart);

            // An empty list still produces the panel and the header row, with an empty table body.
            foreach (FlowDocumentItemRelationship relationship in ChildRelationShips)
            {
                htmltext.Append("<tr>\n");
                // ChildActionName is both the link text and the page name, so a child named Orders
                // links to Orders.html.
                if (ForeignTableIncluded)
                    htmltext.Append(string.Format("<td><a href=\"{0}\">{1}</a></td>\n", relationship.ChildActionName + ".html", relationship.ChildActionName));

                // Only the first element pair of a relationship is shown, so each relationship
                // needs at least one entry in Elements, and multi-column keys show only their
                // first column.
                if (ForeignKeyFieldIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", relationship.Elements[0].ChildElement));

                if (ParentKeyFieldIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", relationship.Elements[0].ParentElement));

                if (ChildAliasIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", relationship.ChildAlias));

                if (ParentAliasIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", relationship.ParentAlias));

                if (ConstraintNameIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", relationship.ConstraintName));

                if (ParentToChildVerbIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", relationship.ParentToChildVerbPhrase));

                if (ChildToParentVerbIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", relationship.ChildToParentVerbPhrase));

                // Mandatory and identifying values appear as a check image or an empty cell; the
                // image path is relative to the generated page.
                if (IsMendatoryIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", relationship.IsMandatory ? @"<img src=""..\..\Images\correct.png"" />" : ""));

                // A relationship counts as identifying when its RelationshipType equals
                // RelationshipType.Parent.
                if (IsIdentifyingIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", relationship.RelationshipType == RelationshipType.Parent ? @"<img src=""..\..\Images\correct.png"" />" : ""));

                htmltext.Append("</tr>\n");
            }
            // endTable closes tbody and table; the two EndDiv then close the panel body and the
            // outer panel, matching the three openings above.
            htmltext.Append(endTable);
            htmltext.Append(EndDiv);
            htmltext.Append(EndDiv);
        }

        /// <summary>
        /// Technical documents keep every default column, so nothing changes here.
        /// </summary>
        public override void TweakForTechnicalDocument()
        {
            
        }

        /// <summary>
        /// Business documents drop this panel as a whole rather than individual columns.
        /// </summary>
        public override void TweakForBusinessDocument()
        {
            IsChildRelationShipTableIncluded = false;
        }
        #endregion
    }
}
