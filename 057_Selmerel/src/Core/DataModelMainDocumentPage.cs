/*
 * Builds the HTML documentation page for one data model document by appending string fragments to
 * a StringBuilder. Generate first writes a side navigation tree, then project details, any
 * description comments, database connection details, the diagram image and a table of the
 * document's entities. The tree is built from the static DMCache, which must hold an entry for
 * every path in dataModelFilesList before any page is generated. Many fragments open divs that
 * later EndDiv appends close, so the order of appends decides the page's nesting. Image paths go
 * through the virtual getImagePath, which assumes the page sits two folders below the site root.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Versioning;
using System.Net;
using System.Text;

namespace Selmerel.Core;

public class DataModelMainDocumentPage : DocumentPageBase
{
/// <summary>
/// String.Format puts the diagram URL into {0}, and the image is shown as the div's background. The
/// zoom and drag scripts in htmlend find this div by the id datamodelimg.
/// </summary>
public const string diagram = @"<div class=""row"" id=""datamodelimg"" style=""background-image: url('{0}')"">
   <br><br><br><br><br>
   <br><br><br><br><br>
   <br><br><br><br><br>
   <br><br><br><br><br>
   <br><br><br><br><br>
</div>
";
/// <summary>
/// The minus button passes 50 and the plus button passes -50, because performZoom subtracts its
/// argument from the percentage in Zoomlevel. For example, pressing minus once changes 100 to 50.
/// </summary>
public const string diagramheadingandbuttons = @"<div style=""width:100%"">
	<h4 style=""display: inline-block;""><b>Data Model Diagram</b></h4>
	<div style=""display: flex; justify-content: flex-end"">
		<button class=""btn btn-secondary"" style=""display: inline-block; "" onclick=""performZoom(50)""><b>-</b></button>
		<input id=""Zoomlevel"" style=""display: inline-block; padding:10px; width:50px; text-align:center"" type=""text"" value=""100"">
		<button class=""btn btn-secondary"" style=""display: inline-block;"" onclick=""performZoom(-50)"">+</button>
	</div>
</div>
";
public const string startPanelBodyDiv = "<div class=\"panel-body\">";
public const string databaseheading = "<div class=\"dw-panel-heading panel-heading\">Database Information</div>";
public const string panelBodyDiv = "<div class=\"panel-body\">";
public const string EntitiesObjects = "<div class=\"dw-panel-heading panel-heading\">Entities/Objects</div>";
public const string startEntitiesObjectstable = "<table class=\"Entitiestable table table-striped table-bordered dw-table\" style=\"width: 100%\"><thead>";
    /// <summary>
    /// These headings close a row whose opening &lt;tr&gt; Generate appends separately just before
    /// them. The first empty heading is for the linked name column.
    /// </summary>
    public const string EntitiesObjectstableHeadings = @"    <th></th>
    <th><b>Type</b></th>
    <th><b>Schema</b></th>
 </tr>";
public const string endTable = @"</tbody>
</table>
";
public const string startdocumentdetailstable = @"<table class=""flattable black-theme"">
 	<tbody>
";
public const string startflattable = @"<table class=""flattable"">
 	<tbody>
";
/// <summary>
/// {0} is the bold label and {1} is the value. Callers HTML-encode text values and pass dates and
/// numbers without encoding.
/// </summary>
public const string tablerow = @"<tr>
  <th><b>{0}</b></th>
  <td>{1}</td>
</tr>
";
/// <summary>
/// The placeholders are {0} link target, {1} icon source, {2} entity name, {3} entity type and {4}
/// schema, in the order Generate passes them.
/// </summary>
public const string Entitytablerow = @"<tr>
  <td><a href=""{0}""><img src=""{1}"" />{2}</a></td>
  <td>{3}</td>
  <td>{4}</td>
</tr>
";
public const string StartDiv = "<div class=\"container\">\n";
public const string StartDiv100percentheight = "<div class=\"container\" style=\"height:100%\">\n";
public const string EndDiv = "</div>\n";
        public const string startnewbootstrapcoldiv = "<div class=\"col-lg-4\" id=\"SideNav\">";
public const string startnewbootstrapcol8div = "<div class=\"col-lg-8 area-style\" id=\"LeftArea\" style=\"background-color:#FAFAFA\">";
public const string startnewbootstrapcol12div = "<div class=\"col-lg-12\" style=\"background-color:#FAFAFA\">";
public const string startnewbootstrapcol8divpadding = "<div class=\"col-lg-8\" ID=\"LeftArea\" style=\"background-color:#FAFAFA; padding:30px\">";
public const string startnewbootstrapcol8divpadding100 = "<div class=\"col-lg-8\" style=\"background-color:#FAFAFA; padding:30px; padding-bottom:100%\">";
public const string startnewbootstrapcol6div = "<div class=\"col-lg-6\">";
public const string startPanelDefaultDiv = "<div class=\"panel panel-default\">";
public const string startPanelDefaultDivMarginLeft13 = "<div style=\" margin-left:13px;\" class=\"panel panel-default\">";
public const string startnewbootstraprowdiv = "<div class=\"row row-eq-height\" >";
public const string startnewbootstraprowdiv100 = "<div class=\"row\" style=\"height:100%;\">";
/// <summary>
/// {0} receives the markup that follows the Home link.
/// </summary>
public const string Path = @"  <div class=""row"">
     <div class=""col-lg-4"">
           <img src=""..\..\Images\DWBuilderIcon.png"">
     </div>
     <div class=""col-lg-8"" style=""background-color:#FAFAFA; padding:20px"">
       <br>
       <div class=""row row-eq-height"" id=""rowpadding"">
             <a href=""..\..\index.html"" id=""breadcrum""><img src=""..\..\Images\home.png"">Home</a>{0}
       </div>
     </div>
   </div>
";
/// <summary>
/// {0} receives extra &lt;li&gt; items after the home icon. The ..\\ prefixes suit pages two
/// folders deep, and DocumentationMainPage removes them for the root page.
/// </summary>
public const string BreadCrumbs = "<div class=\"row\" id=\"rowpadding\"><ol class=\"dw-breadcrumb\"><li><a href = \"..\\..\\index.html\" ><i class=\"fa fa-home\"></i></a></li>{0}</ol></div>";
public const string SelmerelLogo = "<img src=\"..\\..\\Images\\DWBuilderIcon.png\" class=\"img-responsive\">";
    /// <summary>
    /// Opens a panel and its body. The heading div closes inside the string, so AddProjectDetails
    /// needs two EndDivs after its table.
    /// </summary>
    const string ProjectDetailsHeading = "<div class=\"panel panel-default\"><div class=\"dw-panel-heading panel-heading\">Project Details</div><div class=\"panel-body\">";
    protected DataModelDocument _dataModelDocument;
    protected Project _project;
        /// <summary>
        /// Starts empty, so a page built with the two-argument constructor shows only the logo in
        /// its tree.
        /// </summary>
        public IEnumerable<string> dataModelFilesList = Array.Empty<string>();
    public DataModelMainDocumentPage(Project project, DataModelDocument dataModelDocument, IEnumerable<string> _dataModelFileList)
    {
        _dataModelDocument = dataModelDocument;
        _project = project;
        dataModelFilesList = _dataModelFileList;
    }
    /// <summary>
    /// Leaves dataModelFilesList empty, so the side tree lists no documents.
    /// </summary>
    public DataModelMainDocumentPage(Project project, DataModelDocument dataModelDocument)
    {
        _dataModelDocument = dataModelDocument;
        _project = project;
    }
    /// <summary>
    /// Static and shared by every page instance. AddDatamodelTree and
    /// DocumentationMainPage.Generate read it with the indexer, so a file path with no entry throws
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<string, DataModelDocument> DMCache = new Dictionary<string, DataModelDocument>();

    public override StringBuilder Generate(bool IsTechnical)
{

    var sb=new StringBuilder(string.Empty);
    sb.Append(htmlstart);
    sb.Append(StartDiv);
    var docname = FilePath.GetFileNameWithoutExtension(_dataModelDocument?.Name);
    // Passing the document name makes the tree expand this document and mark it as selected.
    AddDocumentDetails(sb,false, FilePath.GetFileNameWithoutExtension(_dataModelDocument?.Name));
    sb.Append(startnewbootstrapcol8divpadding);
    // The tree links this page as Data Model/<name>/<name>.html, so the breadcrumb's sibling link
    // <name>.html points back to this same page.
    sb.Append(String.Format(BreadCrumbs, $"<li><a href=\"{WebUtility.HtmlEncode(docname)}.html\" id=\"breadcrum\">{WebUtility.HtmlEncode(docname)}</a></li>"));
    AddProjectDetails(sb);
    // Only exact DataflowItemDataComment instances pass, because GetType is compared for equality
    // and subclasses are excluded. The query is lazy, so Count() and the foreach each evaluate it
    // again.
    var DocComments=_dataModelDocument.FlowActions.Where(s => s.ItemData.GetType() == typeof(DataflowItemDataComment));
    if (DocComments.Count() > 0) {
        sb.Append(startnewbootstraprowdiv);
        sb.Append(startnewbootstrapcol12div);
        sb.Append("<h4><b>Description</b></h4>\n");
        sb.Append(EndDiv);
        sb.Append(EndDiv);
        foreach (var i in DocComments) {
            sb.Append(startnewbootstraprowdiv);
            sb.Append(startnewbootstrapcol12div);
            // Encoding must come before the <br> insertion, otherwise the inserted tags would be
            // escaped. \r\n is replaced first so that a Windows line break becomes one <br> and
            // leaves no stray \r.
            sb.Append($"<p>{WebUtility.HtmlEncode(i.ItemData.Comment).Replace("\r\n","<br>").Replace("\n","<br>")}</p>");
            sb.Append("<br>");
            sb.Append(EndDiv);
            sb.Append(EndDiv);
        }
    }
    sb.Append(startnewbootstraprowdiv);
    // AddDatabaseDetails leaves its own row open. After the empty col-6, the next two EndDivs
    // close that row and then the row opened just above.
    AddDatabaseDetails(sb,true);
    sb.Append(startnewbootstrapcol6div);
    sb.Append(EndDiv);
    sb.Append(EndDiv);
    sb.Append(EndDiv);
    sb.Append(diagramheadingandbuttons);
    // Expects a PNG named after the document in the Images folder two levels up. For example, a
    // document named Sales gives ../../Images/Sales.png.
    sb.Append(String.Format(diagram, "../../Images/" + WebUtility.HtmlEncode(FilePath.GetFileNameWithoutExtension(_dataModelDocument.Name)) + ".png"));
    sb.Append("<br />");
    sb.Append("<br />");
      sb.Append(startPanelDefaultDiv);
      sb.Append(EntitiesObjects);
      sb.Append(panelBodyDiv);
      sb.Append(startEntitiesObjectstable);
      sb.Append("<tr>\n");
      sb.Append(EntitiesObjectstableHeadings);
      sb.Append("<tbody>");
      // Every item is cast to DataModelItemDataEntityTable, so any other ItemData type throws
      // InvalidCastException. The link <Name>.html matches the path the tree builds for the same
      // table.
      foreach (var Item in _dataModelDocument.GetActionsForCurrentView())
      {
        sb.Append(String.Format(Entitytablerow,WebUtility.HtmlEncode(((DataModelItemDataEntityTable)Item.ItemData).Name)+".html", AssignImage(Item.ItemData)+".png", WebUtility.HtmlEncode(((DataModelItemDataEntityTable)Item.ItemData).Name), ((DataModelItemDataEntityTable)Item.ItemData).EntityType, WebUtility.HtmlEncode(((DataModelItemDataEntityTable)Item.ItemData).TableInfo.Schema)));
      }
      sb.Append(endTable);
      // These closes unwind in reverse order of opening: panel body, panel, the col-8 content
      // column, then the row left open by AddDocumentDetails, then the container.
      sb.Append(EndDiv);
      sb.Append(EndDiv);
      sb.Append(EndDiv);
      sb.Append(EndDiv);
    sb.Append(EndDiv);
    sb.Append(EndDiv);
    sb.Append(htmlend);
    return sb;
}
    /// <summary>
    /// A null project adds nothing, so the page has no project panel. The artifact count is the
    /// number of paths GetFilePaths returns for the top folder.
    /// </summary>
    protected void AddProjectDetails(StringBuilder htmltext)
    {
        if (_project is null)
        {
            return;
        }
        htmltext.Append(ProjectDetailsHeading);
        htmltext.Append(startdocumentdetailstable);
        htmltext.Append(String.Format(tablerow, Strings.ProjectName, WebUtility.HtmlEncode(FilePath.GetFileName(_project.Name))));
        // The value is the moment the page is generated, formatted by String.Format with the
        // current culture.
        htmltext.Append(String.Format(tablerow, Strings.DateTimeCreated, DateTime.Now));
        htmltext.Append(String.Format(tablerow, Strings.Server1, WebUtility.HtmlEncode(TenantContext.TenantName)));
        htmltext.Append(String.Format(tablerow, Strings.Username, WebUtility.HtmlEncode(JaldaLinContext.UserContext.Name)));
        htmltext.Append(String.Format(tablerow, Strings.NumberOfArtifacts, _project.GetFilePaths(_project.TopFolder, null).Count()));
        htmltext.Append(String.Format(tablerow, Strings.Location, WebUtility.HtmlEncode(_project.GetPath(_project.ProjectFile))));
        htmltext.Append(endTable);
        htmltext.Append(EndDiv);
        htmltext.Append(EndDiv);
        htmltext.Append("<br />");
    }
    /// <summary>
    /// Opens a row and the col-4 side column, then closes only the column. The row stays open for
    /// the caller's col-8 content, and the caller must close it.
    /// </summary>
    protected void AddDocumentDetails(StringBuilder htmltext, bool ismainpage=false, string Documentname="",string tablename="")
    {
        htmltext.Append(startnewbootstraprowdiv);
        htmltext.Append(startnewbootstrapcoldiv);
        htmltext.Append("<br />");
        AddDatamodelTree(htmltext, ismainpage,Documentname,tablename);
        htmltext.Append(EndDiv);
    }
    /// <summary>
    /// Builds nested lists four levels deep: document, entity type, schema, then table links. Lists
    /// under the document named Documentname get the class active and a down-arrow icon, so they
    /// start expanded. Others get arrowsright and start collapsed until the toggle script flips
    /// them. For example, a fact table Orders in schema dbo of document Sales appears as Sales &gt;
    /// Fact &gt; dbo &gt; Orders.
    /// </summary>
    protected void AddDatamodelTree(StringBuilder htmltext, bool ismainpage, string Documentname="" , string tablename="")
{
    htmltext.Append("<ul>");
    // The main page sits at the site root, so the ..\\ prefixes are removed from the logo path.
    htmltext.Append("<li>" + (ismainpage ? SelmerelLogo.Replace("..\\", "") : SelmerelLogo) + "<br/></li>");
    foreach (var file in dataModelFilesList)
    {
        var dataModelDoc = DMCache[file];
        // Plain string Equals, which is ordinal and case-sensitive.
        bool issamedocument=FilePath.GetFileNameWithoutExtension(dataModelDoc.Name).Equals(Documentname);
        // Document pages sit two folders deep, so their links climb ../.. first. The main page
        // links straight into Data Model. .html is appended where the link is written.
        var filepath = ismainpage ? FilePath.Combine("Data Model", FilePath.GetFileNameWithoutExtension(dataModelDoc.Name), FilePath.GetFileNameWithoutExtension(dataModelDoc.Name)) : FilePath.Combine("..", "..", "Data Model", FilePath.GetFileNameWithoutExtension(dataModelDoc.Name), FilePath.GetFileNameWithoutExtension(dataModelDoc.Name));
        // Documents with no entities are left out of the tree entirely.
        if (dataModelDoc.Entities.Count() > 0)
        {
            htmltext.Append($"<li><img class=\"down\" src=\"{getImagePath(issamedocument ? "arrows" : "arrowsright")}.png\"/><a href=\"{WebUtility.HtmlEncode(filepath)}.html\" {(issamedocument ? "id=\"selected\"" : " ")}>{WebUtility.HtmlEncode(FilePath.GetFileNameWithoutExtension(dataModelDoc.Name))}</a>");
            htmltext.Append("<ul class=\"nested" + (issamedocument ? " active" : "") + "\">");
            // Groups tables by the text of their EntityType. The casts throw if a view item is not
            // an entity table.
            var lists = new Dictionary<string, List<DataModelItemDataEntityTable>>();
            foreach (var Item in dataModelDoc.GetActionsForCurrentView())
            {
                if (!lists.ContainsKey(((DataModelItemDataEntityTable)Item.ItemData).EntityType.ToString()))
                {
                    lists.Add(((DataModelItemDataEntityTable)Item.ItemData).EntityType.ToString(), new List<DataModelItemDataEntityTable>());
                }
                    lists[((DataModelItemDataEntityTable)Item.ItemData).EntityType.ToString()].Add(((DataModelItemDataEntityTable)Item.ItemData));
            }
            foreach (var kvp in lists)
            {
                if (kvp.Value.Count() > 0)
                {
                    // The group icon comes from the first table in the group. For a Dimension
                    // group it therefore depends on that table's DimensionType.
                    htmltext.Append($"<li><img class=\"down\" src=\"{getImagePath(issamedocument ? "arrows" : "arrowsright")}.png\"/><img src=\"{AssignImage(kvp.Value[0])}.png\" />{kvp.Key}<ul class=\"nested" + (issamedocument ? " active" : "") + "\">");
                    var schemalist = new Dictionary<string, List<DataModelItemDataEntityTable>>();
                    foreach (DataModelItemDataEntityTable item in kvp.Value)
                    {
                        if (!schemalist.ContainsKey(item.TableInfo.Schema))
                        {
                            schemalist.Add(item.TableInfo.Schema, new List<DataModelItemDataEntityTable>());
                        }
                        schemalist[item.TableInfo.Schema].Add(item);
                    }
                    foreach (var schemakvp in schemalist)
                    {
                        if (schemakvp.Value.Count() > 0)
                        {
                            htmltext.Append($"<li><img class=\"down\" src=\"{getImagePath(issamedocument ? "arrows" : "arrowsright")}.png\"/>{WebUtility.HtmlEncode(schemakvp.Key)}<ul class=\"nested" + (issamedocument ? " active" : "") + "\">");
                            foreach (var item in schemakvp.Value)
                            {
                                    // A table is marked selected only when its name equals
                                    // tablename and it belongs to the current document.
                                    var istablereferenced=tablename.Equals(item.Name);
                                    var itempath=ismainpage ? FilePath.Combine("Data Model", FilePath.GetFileNameWithoutExtension(dataModelDoc.Name), $"{item.Name}") : FilePath.Combine("..", "..", "Data Model", FilePath.GetFileNameWithoutExtension(dataModelDoc.Name), $"{item.Name}");
                                    htmltext.Append($"<li><a href=\"{WebUtility.HtmlEncode(itempath)}.html\" {(issamedocument && istablereferenced ? "id=\"selected\"" : " ")}><img src=\"{AssignImage(item)}.png\" />{WebUtility.HtmlEncode(item.Name)}</a></li>");
                            }
                            htmltext.Append("</ul></li>");
                        }
                    }
                    htmltext.Append("</ul></li>");
                    }
            }
            htmltext.Append("</ul>");
            htmltext.Append("</li>");
        }
    }
    htmltext.Append("</ul>");
}
    /// <summary>
    /// Opens a row, a col-6 column, a panel and its body, then closes only the body, panel and
    /// column. The row stays open for the caller. isDocumentPage selects the panel variant with a
    /// 13px left margin.
    /// </summary>
    protected void AddDatabaseDetails(StringBuilder htmltext, bool isDocumentPage = false)
{
    htmltext.Append(startnewbootstraprowdiv);
    htmltext.Append(startnewbootstrapcol6div);
    htmltext.Append(isDocumentPage ? startPanelDefaultDivMarginLeft13 : startPanelDefaultDiv);
    htmltext.Append(databaseheading);
    htmltext.Append(startPanelBodyDiv);
    htmltext.Append(startflattable);
    htmltext.Append(String.Format(tablerow, Strings.DataProvider, WebUtility.HtmlEncode(_dataModelDocument?.DbInfo.GetProvider().Name)));
    htmltext.Append(String.Format(tablerow, Strings.UserID, WebUtility.HtmlEncode(_dataModelDocument?.DbInfo.User)));
    htmltext.Append(String.Format(tablerow, Strings.ServerName, WebUtility.HtmlEncode(_dataModelDocument?.DbInfo.Server)));
    htmltext.Append(String.Format(tablerow, Strings.Database1, WebUtility.HtmlEncode(_dataModelDocument?.DbInfo.Database)));
    htmltext.Append(String.Format(tablerow, Strings.Schema1, WebUtility.HtmlEncode(_dataModelDocument?.DbInfo.Schema)));
    htmltext.Append(String.Format(tablerow, Strings.Port, _dataModelDocument?.DbInfo.Port));
    htmltext.Append(endTable);
    htmltext.Append(EndDiv);
    htmltext.Append(EndDiv);
    htmltext.Append(EndDiv);
}

/// <summary>
/// Maps the entity type to an icon name, and for dimensions also checks DimensionType, with a
/// general icon for any other type. For example, a Dimension whose DimensionType is Time gives
/// Images.DataModelTimeDimension, which becomes ../../Images/&lt;that name&gt; on this page.
/// Callers append .png. A non-entity argument throws InvalidCastException at the cast.
/// </summary>
public string AssignImage(IFlowItemData itemdata)
{
    var Image = string.Empty;
    var item = (DataModelItemDataEntityTable)itemdata;
    switch (item.EntityType)
    {
        case DataModelEntityType.Fact:
            {
                Image = Images.DataModelFact;
                break;
            }
        case DataModelEntityType.Dimension:
            {
                if (item.DimensionType == DimensionType.Date)
                {
                    Image = Images.DataModelDateDimension;
                }
                else if (item.DimensionType == DimensionType.Time)
                {
                    Image = Images.DataModelTimeDimension;
                }
                else
                {
                    Image = Images.DataModelDimension;
                }
                break;
            }
        case DataModelEntityType.Aggregate:
            {
                Image = Images.DataModelAggregate;
                break;
            }
        case DataModelEntityType.Master:
            {
                Image = Images.DataModelMaster;
                break;
            }
        case DataModelEntityType.Transaction:
            {
                Image = Images.DataModelTransaction;
                break;
            }
        default:
            {
                Image = Images.DataModelGeneral;
                break;
            }
    }
    return getImagePath(Image);
}

    /// <summary>
    /// Every arrow and entity icon path passes through here, so an override moves all of them to a
    /// different root. This base version suits pages two folders below the root.
    /// </summary>
    public virtual string getImagePath(string Image)
    {
        return FilePath.Combine("..", "..","Images", Image);
    }
}
