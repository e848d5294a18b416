/*
 * Renders the indexes of an entity table as an HTML panel, one row per entry in _table.Indexes.
 * Each row shows the index name and check images for its clustered, unique, column-store,
 * unique-constraint and primary-key properties. Each flag hides one column in both the header and
 * every row, so both blocks must test the flags in the same order. _table must be set before
 * Generate is called, and business output drops the panel entirely.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using Selmerel.Transfer;

namespace Selmerel.Core
{
    [Serializable]
    public class IndexTable : TableDocumentBase
    {
        /// <summary>
        /// Heading markup; it is protected rather than private, so derived classes can reuse it.
        /// </summary>
        protected const string Indexes = @"<div class=""dw-panel-heading panel-heading"">Indexes</div>";

        #region Configuration Items
        /// <summary>
        /// Master switch: Generate writes nothing when it is false. The remaining flags each
        /// control one column.
        /// </summary>
        public bool IsIndexTableIncluded { get; set; } = true;
        public bool NameIncluded { get; set; } = true;
        public bool ClusteredIncluded { get; set; } = true;
        public bool UniqueIncluded { get; set; } = true;
        public bool ColumnStoresIncluded { get; set; } = true;
        public bool UniqueConstraintIncluded { get; set; } = true;
        public bool PrimaryKeyIncluded { get; set; } = true;
        #endregion

        #region Constructor
        /// <summary>
        /// XmlSerializer requires a public parameterless constructor; such an instance has no table
        /// until _table is set.
        /// </summary>
        public IndexTable()
        {
        }
        #endregion

        public IndexTable(DataModelItemDataEntityTable table) : base(table)
        {
        }

        #region Methods

        public override void Generate(System.Text.StringBuilder htmltext)
        {
            if (!IsIndexTableIncluded)
            {
                return;
            }
            htmltext.Append(startPanelDefaultDiv);
            htmltext.Append(Indexes);
            htmltext.Append(startPanelBodyDiv);
            htmltext.Append(startEntitiesObjectstable);
            htmltext.Append("<tr>\n");

            if (NameIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Name"));

            if (ClusteredIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Clustered"));

            if (UniqueIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Unique"));

            if (ColumnStoresIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Column Stores"));

            if (UniqueConstraintIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Unique Constraint"));

            if (PrimaryKeyIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Primary Key"));

            htmltext.Append("</tr>\n");
            htmltext.Append(tableHeadEnd);
            htmltext.Append(tableBodyStart);

            // Each boolean property of an index becomes either the check image or an empty cell.
            // An empty index list gives a header with no body rows.
            foreach (Index index in _table.Indexes)
            {
                htmltext.Append("<tr>\n");

                if (NameIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", index.Name));

                if (ClusteredIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", index.IsClustered ? @"<img src=""..\..\Images\correct.png"" />" : ""));

                if (UniqueIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", index.IsUnique ? @"<img src=""..\..\Images\correct.png"" />" : ""));

                if (ColumnStoresIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", index.IsColumnStore ? @"<img src=""..\..\Images\correct.png"" />" : ""));

                if (UniqueConstraintIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", index.IsUniqueConstraint ? @"<img src=""..\..\Images\correct.png"" />" : ""));

                if (PrimaryKeyIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", index.IsPrimaryKeyConstraint ? @"<img src=""..\..\Images\correct.png"" />" : ""));

                htmltext.Append("</tr>\n");
            }
            // Closes tbody and table, then the panel body and the outer panel, in the reverse
            // order of their openings.
            htmltext.Append(endTable);
            htmltext.Append(EndDiv);
            htmltext.Append(EndDiv);

        }

        /// <summary>
        /// Technical documents show every index column, so no flag changes.
        /// </summary>
        public override void TweakForTechnicalDocument()
        {
            
        }

        public override void TweakForBusinessDocument()
        {
            IsIndexTableIncluded = false;
        }
        #endregion
    }
}
