/*
 * Renders a Parent Relationships HTML panel and appends it to a StringBuilder. Each row links to
 * the parent's page and shows the parent key, child key, aliases, constraint name, both verb
 * phrases and checks for mandatory and identifying. The columns mirror ChildRelationshipTable with
 * the parent and child fields swapped. The relationship list arrives through the two-argument
 * constructor or SetFlowDocumentItems and must be non-null before Generate runs. Business output
 * hides the whole panel.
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
    public class ParentRelationshipTable : TableDocumentBase
    {
        /// <summary>
        /// Heading markup written between the panel div and the panel body div.
        /// </summary>
        private const string ParentRelationships = @"<div class=""dw-panel-heading panel-heading"">Parent Relationships</div>";

        #region Configuration Items
        /// <summary>
        /// Master switch: when false, Generate writes nothing.
        /// </summary>
        public bool IsParentRelationShipTableIncluded { get; set; } = true;
        /// <summary>
        /// Each flag from here on governs one header cell and its matching data cell; all default
        /// to true.
        /// </summary>
        public bool ParentTableIncluded { get; set; } = true;
        public bool ParentKeyFieldIncluded { get; set; } = true;
        public bool ChildKeyFieldIncluded { get; set; } = true;
        public bool ParentAliasIncluded { get; set; } = true;
        public bool ChildAliasIncluded { get; set; } = true;
        public bool ConstraintNameIncluded { get; set; } = true;
        public bool ChildToParentVerbIncluded { get; set; } = true;
        /// <summary>
        /// This flag switches the Parent to Child Verb column. Its name is also its element name
        /// when the configuration is serialized to XML.
        /// </summary>
        public bool ParentToChildVerIncluded { get; set; } = true;
        public bool IsMendatoryIncluded { get; set; } = true;
        public bool IsIdentifyingIncluded { get; set; } = true;
        #endregion

        #region Constructor
        /// <summary>
        /// XmlSerializer requires a public parameterless constructor; the list and table stay null
        /// until they are assigned.
        /// </summary>
        public ParentRelationshipTable()
        {
        }
        #endregion

        public ParentRelationshipTable(DataModelItemDataEntityTable table, List<FlowDocumentItemRelationship> _parentRelationShips) 
            : base(table)
        {
            // Stores the caller's list reference, which is read only when Generate runs.
            ParentRelationShips = _parentRelationShips;
        }

        public ParentRelationshipTable(DataModelItemDataEntityTable table)
            : base(table)
        {
        }

        public List<FlowDocumentItemRelationship> ParentRelationShips { get; set; }

        /// <summary>
        /// Expects a List&lt;FlowDocumentItemRelationship&gt;; any other runtime type throws
        /// InvalidCastException at the cast.
        /// </summary>
        public override void SetFlowDocumentItems(object FlowItemList)
        {
            ParentRelationShips=(List<FlowDocumentItemRelationship>)FlowItemList;
        }

        #region Methods

        public override void Generate(System.Text.StringBuilder htmltext)
        {
            if (IsParentRelationShipTableIncluded == false)
            {
                return;
            }
            htmltext.Append(startPanelDefaultDiv);
            htmltext.Append(ParentRelationships);
            htmltext.Append(startPanelBodyDiv);
            htmltext.Append(startEntitiesObjectstable);
            htmltext.Append("<tr>\n");
            // Header cells are emitted in the same flag order as the row cells below; changing one
            // block without the other misaligns the columns.
            if (ParentTableIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Parent Table"));
            
            if (ParentKeyFieldIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Parent Key"));

            if (ChildKeyFieldIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Child Key"));
            
            if (ParentAliasIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Parent Alias"));

            if (ChildAliasIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Child Alias"));

            if (ConstraintNameIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Constraint Name"));

            if (ChildToParentVerbIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Child to Parent Verb"));

            if (ParentToChildVerIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Parent to Child Verb"));

            if (IsMendatoryIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Is Mandatory"));

            if (IsIdentifyingIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Is Identifying"));

            htmltext.Append("</tr>\n");
            htmltext.Append(tableHeadEnd);
            htmltext.Append(tableBodyStart);

            // An empty list leaves the table body empty but still writes the panel and the header.
            foreach (FlowDocumentItemRelationship relationship in ParentRelationShips)
            {
                    htmltext.Append("<tr>\n");
                    if (ParentTableIncluded)
                        htmltext.Append(string.Format("<td><a href=\"{0}\">{1}</a></td>\n", relationship.ParentActionName + ".html", relationship.ParentActionName));

                    if (ParentKeyFieldIncluded)
                        htmltext.Append(string.Format("<td>{0}</td>\n", relationship.Elements[0].ParentElement));

                    if (ChildKeyFieldIncluded)
                        htmltext.Append(string.Format("<td>{0}</td>\n", relationship.Elements[0].ChildElement));

                    if (ParentAliasIncluded)
                        htmltext.Append(string.Format("<td>{0}</td>\n", relationship.ParentAlias));

                    if (ChildAliasIncluded)
                        htmltext.Append(string.Format("<td>{0}</td>\n", relationship.ChildAlias));

                    if (ConstraintNameIncluded)
                        htmltext.Append(string.Format("<td>{0}</td>\n", relationship.ConstraintName));

                    if (ChildToParentVerbIncluded)
                        htmltext.Append(string.Format("<td>{0}</td>\n", relationship.ChildToParentVerbPhrase));

                    if (ParentToChildVerIncluded)
                        htmltext.Append(string.Format("<td>{0}</td>\n", relationship.ParentToChildVerbPhrase));

                    if (IsMendatoryIncluded)
                        htmltext.Append(string.Format("<td>{0}</td>\n", relationship.IsMandatory ? @"<img src=""..\..\Images\correct.png"" />" : ""));

                    if (IsIdentifyingIncluded)
                        htmltext.Append(string.Format("<td>{0}</td>\n", relationship.RelationshipType == RelationshipType.Parent ? @"<img src=""..\..\Images\correct.png"" />" : ""));

                    htmltext.Append("</tr>\n");
            }
            // Closes tbody and table, then the panel body div and the outer panel div.
            htmltext.Append(endTable);
            htmltext.Append(EndDiv);
            htmltext.Append(EndDiv);

        }

        public override void TweakForTechnicalDocument()
        {
            
        }

        /// <summary>
        /// Business documents hide this panel entirely.
        /// </summary>
        public override void TweakForBusinessDocument()
        {
            IsParentRelationShipTableIncluded = false;
        }
        #endregion

    }
}
