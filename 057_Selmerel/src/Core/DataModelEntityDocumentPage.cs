/*
 * Renders one data-model table as a complete HTML page. The page has document and project details,
 * breadcrumbs, an optional comments block, database details and an object overview panel, followed
 * by sections produced by layout objects from an XML configuration. Generate builds everything
 * into one StringBuilder that the helper methods and layouts all append to. The relationships of
 * the owning document are sorted into self, parent-side and child-side lists by comparing their
 * end names with the table name. Each layout has this table assigned before it generates, and
 * sections with nothing to show are left out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Versioning;

namespace Selmerel.Core
{
    public class DataModelEntityDocumentPage : DataModelMainDocumentPage
    {
        /// <summary>
        /// Heading markup written at the top of the panel that AddObjectOverview builds.
        /// </summary>
        public const string OverViewheading = "<div class=\"dw-panel-heading panel-heading\">Object Overview</div>";

        public const string ColumnandProperties =
            "<h4 class=\"btn btn-secondary\" style=\"text-align: Left; width:100%; background-color: #E6E6E6;\" data-toggle=\"collapse\" data-target=\"#collapseColumn\" " +
            "aria-expanded=\"true\" aria-controls=\"collapseColumn\"><b>Column and Properties</b></h4>";

        /// <summary>
        /// The table this page describes; its Name is matched against both ends of every
        /// relationship in the document.
        /// </summary>
        private readonly DataModelItemDataEntityTable _table;

        /// <summary>
        /// The file list goes into the inherited dataModelFilesList field rather than a field of
        /// this class.
        /// </summary>
        public DataModelEntityDocumentPage(Project project, DataModelDocument dataModelDocument,
            DataModelItemDataEntityTable table, IEnumerable<string> _dataModelFileList) : base(project,
            dataModelDocument)
        {
            _table = table;
            dataModelFilesList = _dataModelFileList;
        }

        /// <summary>
        /// IsTechnical only picks which configuration file is loaded, Technical or Business, and
        /// that choice decides which layouts render the sections.
        /// </summary>
        public override StringBuilder Generate(bool IsTechnical)
        {
            var htmltext = new StringBuilder(string.Empty);
            htmltext.Append(htmlstart);
            htmltext.Append(StartDiv);

            var dataModelName = FilePath.GetFileNameWithoutExtension(_dataModelDocument?.Name);
            // Names are HTML-encoded once here because they go into both href attributes and link
            // text.
            var encodedModelName = Encode(dataModelName);
            var encodedTableName = Encode(_table.Name);

            // AddDocumentDetails gets the raw, unencoded names, not the encoded ones above.
            AddDocumentDetails(htmltext, false, FilePath.GetFileNameWithoutExtension(_dataModelDocument?.Name),
                _table.Name);

            htmltext.Append(startnewbootstrapcol8divpadding);

            // Produces two breadcrumb items, model then table; a table named Orders links to
            // Orders.html next to the model's page.
            htmltext.Append(string.Format(BreadCrumbs,
                $"<li><a href=\"{encodedModelName}.html\">{encodedModelName}</a></li><li><a href=\"{encodedTableName}.html\">{encodedTableName}</a></li>"));

            htmltext.Append("<br/>");

            AddProjectDetails(htmltext);
            // The comments block is written only when the comment has some non-whitespace text.
            if (!string.IsNullOrWhiteSpace(_table.Comment))
            {
                htmltext.Append(startnewbootstraprowdiv);
                htmltext.Append(startnewbootstrapcol12div);
                htmltext.Append("<h4><b>Comments</b></h4>\n");
                htmltext.Append(EndDiv);
                htmltext.Append(EndDiv);
                htmltext.Append(startnewbootstraprowdiv);
                htmltext.Append(startnewbootstrapcol12div);
                // Encoding runs before the line breaks become <br>, so the inserted tags are not
                // escaped themselves; \r\n is replaced before \n so a Windows line ending gives
                // one <br> and leaves no stray \r.
                htmltext.Append($"<p>{WebUtility.HtmlEncode(_table.Comment).Replace("\r\n", "<br>").Replace("\n", "<br>")}</p>");
                htmltext.Append("<br>");
                htmltext.Append(EndDiv);
                htmltext.Append(EndDiv);
            }

            AddDatabaseDetails(htmltext, false);
            AddObjectOverview(htmltext);

            htmltext.Append("<br/>");
            htmltext.Append(EndDiv);
            // The configuration is read from disk again on every Generate call; the DBLayout
            // section is always written, whether or not the lists below have any entries.
            var tablesConfiguration = GetTablesConfigurtion(IsTechnical);
            var tablesLayout = tablesConfiguration.DBLayout;
            tablesLayout._table = _table;
            tablesLayout.Generate(htmltext);
            var selfRelationList = new List<FlowDocumentItemRelationship>();
            var parentRelationList = new List<FlowDocumentItemRelationship>();
            var childRelationList = new List<FlowDocumentItemRelationship>();


            // Matching uses string.Equals, so it is ordinal and case-sensitive; every relationship
            // is checked against both ends independently.
            foreach (var item in _dataModelDocument.Relationships)
            {
                if (item.ParentActionName.Equals(_table.Name))
                {
                    parentRelationList.Add(item);
                }

                if (item.ChildActionName.Equals(_table.Name))
                {
                    childRelationList.Add(item);
                }

                // A relationship from the table to itself is also already in the parent and child
                // lists, so it appears in all three sections.
                if (item.ChildActionName.Equals(_table.Name) && item.ParentActionName.Equals(_table.Name))
                {
                    selfRelationList.Add(item);
                }
            }

            if (selfRelationList.Count > 0)
            {
                var selfRelationLayout = tablesConfiguration.SelfRelationTableLayout;
                selfRelationLayout._table = _table;
                selfRelationLayout.SetFlowDocumentItems(selfRelationList);
                selfRelationLayout.Generate(htmltext);
                htmltext.Append("<br/>");
            }

            // Relationships where this table is the child are passed to ParentRelationTableLayout,
            // which puts the other side, the parent, in view.
            if (childRelationList.Count > 0)
            {
                var parentRelationLayout = tablesConfiguration.ParentRelationTableLayout;
                parentRelationLayout._table = _table;
                parentRelationLayout.SetFlowDocumentItems(childRelationList);
                parentRelationLayout.Generate(htmltext);
                htmltext.Append("<br/>");
            }

            // Relationships where this table is the parent go to ChildRelationTableLayout.
            if (parentRelationList.Count > 0)
            {
                var childRelationLayout = tablesConfiguration.ChildRelationTableLayout;
                childRelationLayout._table = _table;
                childRelationLayout.SetFlowDocumentItems(parentRelationList);
                childRelationLayout.Generate(htmltext);
                htmltext.Append("<br/>");
            }

            if (_table.Indexes.Count > 0)
            {
                var indexLayout = tablesConfiguration.IndexTableLayout;
                indexLayout._table = _table;
                indexLayout.Generate(htmltext);
                htmltext.Append("<br/>");
            }

            // These three closing divs and htmlend finish off the containers still open after the
            // layouts have written their output.
            htmltext.Append(EndDiv);
            htmltext.Append(EndDiv);
            htmltext.Append(EndDiv);
            htmltext.Append(htmlend);

            return htmltext;
        }

        /// <summary>
        /// Looks for Technical_DocumentConfiguration.xml or Business_DocumentConfiguration.xml in
        /// the temp directory and calls GenerateXML on a fresh instance if it is missing. It then
        /// deserializes the file and returns the result, replacing that fresh instance.
        /// </summary>
        private TablesConfigurationXMLGenrator GetTablesConfigurtion(bool isTechnical)
        {
            var prefix = "Technical";
            if (!isTechnical)
                prefix = "Business";
            var path = TempFileManager.GetTempPath();
            var ser = new XmlSerializer(typeof(TablesConfigurationXMLGenrator));
            var configurationGenerator = new TablesConfigurationXMLGenrator();
            var filepath = System.IO.Path.Combine(path, prefix + "_DocumentConfiguration.xml");
            // The file is generated only once per temp directory; after that, the existing file is
            // read unchanged on later calls.
            if (!FilePath.FileExists(filepath))
                configurationGenerator.GenerateXML(isTechnical);
            var reader = new StreamReader(filepath);
            configurationGenerator = (TablesConfigurationXMLGenrator)ser.Deserialize(reader);
            reader.Close();
            return configurationGenerator;
        }

        /// <summary>
        /// Writes a half-width panel with five label/value rows: model, table name, entity type,
        /// schema and definition. The three EndDiv calls close the column, panel and panel-body
        /// divs opened here.
        /// </summary>
        private void AddObjectOverview(StringBuilder htmltext)
        {
            htmltext.Append(startnewbootstrapcol6div);
            htmltext.Append(startPanelDefaultDiv);
            htmltext.Append(OverViewheading);
            htmltext.Append("<div class=\"panel-body\">");
            htmltext.Append(startflattable);

            htmltext.Append(string.Format(tablerow, Localizable.Strings.Model,
                Encode(FilePath.GetFileNameWithoutExtension(_dataModelDocument?.Name))));
            htmltext.Append(string.Format(tablerow, Localizable.Strings.TableName1, Encode(_table?.Name)));
            // Null-conditional access means a null _table gives empty values through Encode
            // instead of an exception in these rows.
            htmltext.Append(string.Format(tablerow, Localizable.Strings.EntityType12, Encode(_table?.EntityType)));
            htmltext.Append(string.Format(tablerow, Localizable.Strings.Schema11, Encode(_table?.TableInfo.Schema)));
            htmltext.Append(string.Format(tablerow, Localizable.Strings.Definition, Encode(_table?.Definition)));
            htmltext.Append(endTable);
            htmltext.Append(EndDiv);
            htmltext.Append(EndDiv);
            htmltext.Append(EndDiv);
            htmltext.Append(Localizable.Strings.br);
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string, so every value is safe to encode and a
        /// missing value shows as an empty cell.
        /// </summary>
        private static string Encode(object value)
        {
            return WebUtility.HtmlEncode(Convert.ToString(value));
        }
    }
}
