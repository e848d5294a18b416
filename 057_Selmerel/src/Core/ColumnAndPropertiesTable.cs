/*
 * Renders the column layout of an entity table as an HTML panel, one row per field of
 * _table.Layout.Fields. Each row shows a serial number, a key icon, the column name, the database
 * type, flags and descriptive values. Generate reads the fields twice: the first pass decides
 * whether the optional placeholder, related-field and active/inactive columns appear at all. The
 * second pass writes the rows using the same decisions, so every row has as many cells as the
 * header. _table must be set, normally through the table constructor, before Generate runs. The
 * two Tweak methods narrow the visible columns for technical or business output.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using Selmerel.Transfer;

namespace Selmerel.Core
{
    [Serializable]
    public class ColumnAndPropertiesTable : TableDocumentBase
    {
        /// <summary>
        /// Heading markup placed between the panel div and the panel body div.
        /// </summary>
        private const string ColumnandProperties = @"<div class=""dw-panel-heading panel-heading"">Column and Properties</div>";

        #region Configuration Item
        /// <summary>
        /// Master switch: when false, Generate returns before writing anything.
        /// </summary>
        public bool IsColumnLayoutTableIncluded { get; set; } = true;
        /// <summary>
        /// The flags from SnoIncluded through DescriptionIncluded each control one fixed column in
        /// both the header and the rows.
        /// </summary>
        public bool SnoIncluded { get; set; } = true;
        public bool KeyIncluded { get; set; } = true;
        public bool ColumnNameIncluded { get; set; } = true;
        public bool DBTypeIncluded { get; set; } = true;
        public bool IdentityIncluded { get; set; } = true;
        public bool NullIncluded { get; set; } = true;
        public bool ReferenceIncluded { get; set; } = true;
        public bool DefaultValueIncluded { get; set; } = true;
        public bool DescriptionIncluded { get; set; } = true;
        /// <summary>
        /// PlaceHolderIncluded, RelatedDimensionFieldIncluded and ActiveIncluded only permit their
        /// columns. A column appears only if at least one field also carries the matching data.
        /// </summary>
        public bool PlaceHolderIncluded { get; set; } = true;
        public bool RelatedDimensionFieldIncluded { get; set; } = true;
        public bool ActiveIncluded { get; set; } = true;
        #endregion

        #region Constructor
        /// <summary>
        /// XmlSerializer requires a public parameterless constructor; _table stays null until it is
        /// assigned.
        /// </summary>
        public ColumnAndPropertiesTable()
        {
        }
        #endregion

        public ColumnAndPropertiesTable(DataModelItemDataEntityTable table) : base(table)
        {
        }

        #region Methods

        public override void Generate(System.Text.StringBuilder htmltext)
        {

            if (IsColumnLayoutTableIncluded == false)
                return;

            htmltext.Append(startPanelDefaultDiv);
            htmltext.Append(ColumnandProperties);
            htmltext.Append(startPanelBodyDiv);
            htmltext.Append(startEntitiesObjectstable);
            htmltext.Append("<tr>\n");

            // These three values are set by the first pass and reused by the header and by every
            // row, so the optional columns stay aligned.
            var IsPlaceHolder = false;
            var IsRelatedDimensionalFieldAvailable = false;
            var IsActiveValueAvailable = false;

            // Example: with ActiveIncluded true, a field A whose ActiveValue is null and a field B
            // whose ActiveValue is set, the check on B turns IsActiveValueAvailable true. Both the
            // Active Value and Inactive Value columns then appear, and A gets two empty cells.
            foreach (DbLayoutField field in _table.Layout.Fields)
            {
                if (field.ActiveValue != null && ActiveIncluded)
                    IsActiveValueAvailable = true;

                // The constant pattern here is an equality test against PlaceHolderDimension.
                if (field.ScdFieldType is ScdFieldType.PlaceHolderDimension && PlaceHolderIncluded)
                    IsPlaceHolder = true;

                if (field.RelatedScdFieldName != null && RelatedDimensionFieldIncluded)
                    IsRelatedDimensionalFieldAvailable = true;
            }

            if (SnoIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "S.No."));

            if (KeyIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Key"));

            if (ColumnNameIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Column Name"));

            if (DBTypeIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "DB Type"));

            if (IdentityIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Identity"));

            if (NullIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Null"));

            if (ReferenceIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "References"));

            if (IsPlaceHolder)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Is Placeholder"));


            // Reporting tables get no role column. Any other entity type gets one, headed
            // Dimension Role when the type is Dimension and Fact Role otherwise.
            if(_table.EntityType!=DataModelEntityType.Reporting)
            htmltext.Append(string.Format("<th><b>{0}</b></th>\n", _table.EntityType == DataModelEntityType.Dimension ? "Dimension Role" : "Fact Role"));


            if (IsRelatedDimensionalFieldAvailable)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Related Dimensional Field"));

            if (IsActiveValueAvailable)
            {
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Active Value"));
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Inactive Value"));
            }

            if (DefaultValueIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Default Value"));

            if (DescriptionIncluded)
                htmltext.Append(string.Format("<th><b>{0}</b></th>\n", "Description"));

            htmltext.Append("</tr>\n");
            htmltext.Append(tableHeadEnd);
            htmltext.Append(tableBodyStart);
            // Serial numbers start at 1, follow the order of the layout fields and go up by one
            // per row.
            int SNo = 1;
            foreach (DbLayoutField field in _table.Layout.Fields)
            {
                htmltext.Append("<tr>\n");
                if (SnoIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", SNo));

                // The primary key wins: a field that is both primary and foreign key shows only
                // the primary key icon, and a field that is neither gets an empty cell.
                if (KeyIncluded)
                    htmltext.Append(string.Format("<td style=\"text-align: center; \">{0}</td>\n", field.IsPrimaryKey ? @"<img src=""..\..\Images\PrimaryK.png"" />" : field.IsForeignKey ? @"<img src=""..\..\Images\ForeignK.png"" />" : ""));

                if (ColumnNameIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", field.ColumnName));

                if (DBTypeIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", field.DbDataTypeName));

                if (IdentityIncluded)
                    htmltext.Append(string.Format("<td>{0}</td>\n", field.IsSystemGenerated ? @"<img src=""..\..\Images\correct.png"" />" : ""));

                if (NullIncluded)
                    htmltext.Append(string.Format("<td style=\"text-align: center; \">{0}</td>\n", field.AllowsNull ? @"<img src=""..\..\Images\correct.png"" />" : ""));

                // A referenced table name that is null, empty or whitespace becomes an empty cell.
                if (ReferenceIncluded)
                    htmltext.Append(string.Format("<td style=\"text-align: center; \">{0}</td>\n", string.IsNullOrWhiteSpace(field.ReferencedTable) ? "" : field.ReferencedTable));

                if (IsPlaceHolder)
                    htmltext.Append(string.Format("<td>{0}</td>\n", field.ScdFieldType is ScdFieldType.PlaceHolderDimension ? @"<img src=""..\..\Images\correct.png"" />" : ""));


                if (_table.EntityType != DataModelEntityType.Reporting)
                {
                    // Dimension fields show the description of their ScdFieldType, and Fact fields
                    // the description of their FactFieldType, both from
                    // EnumProcessor.GetDescription. NormalField and None give an empty cell.
                    if (_table.EntityType == DataModelEntityType.Dimension)
                    {
                        htmltext.Append(string.Format("<td><b>{0}</b></td>\n", field.ScdFieldType == ScdFieldType.NormalField ? "" : EnumProcessor.GetDescription<ScdFieldType>(field.ScdFieldType)));
                    }
                    else if (_table.EntityType == DataModelEntityType.Fact)
                    {
                        htmltext.Append(string.Format("<td><b>{0}</b></td>\n", field.FactFieldType == FactFieldType.None ? "" : EnumProcessor.GetDescription<FactFieldType>(field.FactFieldType)));
                    }
                }


                if (IsRelatedDimensionalFieldAvailable)
                    htmltext.Append(string.Format("<td><b>{0}</b></td>\n", string.IsNullOrWhiteSpace(field.RelatedScdFieldName) ? "" : field.RelatedScdFieldName));


                if (IsActiveValueAvailable)
                {
                    // Both cells are written whenever the column pair exists, even if only active
                    // values triggered it; a null value becomes an empty cell.
                    htmltext.Append(string.Format("<td><b>{0}</b></td>\n", field.ActiveValue != null ? field.ActiveValue : ""));
                    htmltext.Append(string.Format("<td><b>{0}</b></td>\n", field.InactiveValue != null ? field.InactiveValue : ""));
                }

                if (DefaultValueIncluded)
                    htmltext.Append(string.Format("<td><b>{0}</b></td>\n", field.DefaultValue));


                if (DescriptionIncluded)
                    htmltext.Append(string.Format("<td><b>{0}</b></td>\n", field.Description));

                htmltext.Append("</tr>\n");
                SNo++;
            }
            htmltext.Append(endTable);
            htmltext.Append(EndDiv);
            htmltext.Append(EndDiv);
            // Unlike the other table panels, this one ends with a line break after its closing
            // divs.
            htmltext.Append("<br/>");
        }

        /// <summary>
        /// Technical documents lose only the References column.
        /// </summary>
        public override void TweakForTechnicalDocument()
        {
            ReferenceIncluded = false;
        }

        /// <summary>
        /// Business documents keep the serial number, key, name, type, role and description
        /// columns. They hide null, identity, references and default value, and the placeholder,
        /// related-field and active/inactive columns can no longer appear.
        /// </summary>
        public override void TweakForBusinessDocument()
        {
            ActiveIncluded = false;
            RelatedDimensionFieldIncluded = false;
            PlaceHolderIncluded = false;
            DefaultValueIncluded = false;
            ReferenceIncluded = false;
            NullIncluded = false;
            IdentityIncluded = false;
            ReferenceIncluded = false;
        }
    }
    #endregion
}
