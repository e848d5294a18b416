/*
 * Renders a Self Relationships HTML panel with up to four columns: the child-side key field, the
 * parent-side field, the child alias and the constraint name. Unlike the parent and child panels,
 * it has no link column. It receives its list through the two-argument constructor or
 * SetFlowDocumentItems and needs that list to be non-null before Generate. It writes header and
 * row cells under the same flags in the same order. Business output hides the panel.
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
    public class SelfRelationshipTable : TableDocumentBase
    {
        private const string SelfRelationships = @"<div class=""dw-panel-heading panel-heading"">Self Relationships</div>";

        /// <summary>
        /// Master switch: when false, Generate writes nothing. The next four flags each control one
        /// column.
        /// </summary>
        public bool IsSelfRelationTableIncluded { get; set; } = true;
        public bool ForeignKeyFieldIncluded { get; set; } = true;
        public bool ParentFieldIncluded { get; set; } = true;
        public bool ChildAliasIncluded { get; set; } = true;
        public bool ConstraintNameIncluded { get; set; } = true;

        #region Constructor

        /// <summary>
        /// XmlSerializer requires a public parameterless constructor.
        /// </summary>
        public SelfRelationshipTable()
        {
        }

        #endregion

        public SelfRelationshipTable(DataModelItemDataEntityTable table) : base(table)
        {
        }

        public SelfRelationshipTable(DataModelItemDataEntityTable table, List<FlowDocumentItemRelationship> _selfRelationShips) 
            : base(table)
        {
            SelfRelationShips = _selfRelationShips;
        }


        public List<FlowDocumentItemRelationship> SelfRelationShips { get; set; }

        /// <summary>
        /// Expects a List&lt;FlowDocumentItemRelationship&gt;; any other runtime type makes the
        /// cast throw.
        /// </summary>
        public override void SetFlowDocumentItems(object FlowItemList)
        {
            SelfRelationShips = (List<FlowDocumentItemRelationship>)FlowItemList;
        }
        #region Methods
        public override void Generate(System.Text.StringBuilder htmltext)
        {
            if (IsSelfRelationTableIncluded == false)
            {
                return;
            }
            htmltext.Append(startPanelDefaultDiv);
            htmltext.Append(SelfRelationships);
            htmltext.Append(startPanelBodyDiv);
            htmltext.Append(startEntitiesObjectstable);
            htmltext.Append("<tr>\n");
            if (ForeignKeyFieldIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Foreign Key Field"));

            if (ParentFieldIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Parent Field"));

            if (ChildAliasIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Child Alias"));
            
            if (ConstraintNameIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Constraint Name"));

            htmltext.Append("</tr>\n");
            htmltext.Append(tableHeadEnd);
            htmltext.Append(tableBodyStart);

            foreach (FlowDocumentItemRelationship relationship in SelfRelationShips)
            {
                htmltext.Append("<tr>\n");
                // Only the first element pair is shown, with its child element under Foreign Key
                // Field and its parent element under Parent Field, so each relationship needs at
                // least one pair.
                if (ForeignKeyFieldIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", relationship.Elements[0].ChildElement));

                if (ParentFieldIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", relationship.Elements[0].ParentElement));

                if (ChildAliasIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", relationship.ChildAlias));

                if (ConstraintNameIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", relationship.ConstraintName));

                htmltext.Append("</tr>\n");
            }
            htmltext.Append(endTable);
            htmltext.Append(EndDiv);
            htmltext.Append(EndDiv);
        }

        public override void TweakForTechnicalDocument()
        {
            
        }

        public override void TweakForBusinessDocument()
        {
            // Business documents hide this panel entirely.
            IsSelfRelationTableIncluded = false;
        }
        #endregion

    }
}
