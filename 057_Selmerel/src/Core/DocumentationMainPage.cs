/*
 * Builds the root index page, which shows the same side tree and project details plus a link list
 * of data model documents that have entities. It sits at the site root, so it strips the ../../
 * and ..\\ prefixes from the inherited fragments and overrides getImagePath to use Images
 * directly.
 */
using Selmerel.Core;
using Selmerel.Versioning;
using System.Net;
using System.Text;

namespace Selmerel.Core;

public class DocumentationMainPage : DataModelMainDocumentPage
{
    /// <summary>
    /// Passes a null document because this page reads only the project and the cached documents
    /// named in the list.
    /// </summary>
    public DocumentationMainPage(Project project, IEnumerable<string> _dataModelFileList)
        : base(project, null)
    {
        dataModelFilesList = _dataModelFileList;
    }

    public override StringBuilder Generate(bool IsTechnical)
{
    var sb=new StringBuilder(string.Empty);
    // Removes the ../../ prefix so the local stylesheet resolves from the site root.
    sb.Append(htmlstart.Replace("../../",""));
    sb.Append(StartDiv100percentheight);
    // ismainpage makes the tree use root-relative links, and no document is marked as selected.
    AddDocumentDetails(sb,true);
    sb.Append(startnewbootstrapcol8divpadding);
    sb.Append(String.Format(BreadCrumbs.Replace("..\\",""), string.Empty));
    AddProjectDetails(sb);
    sb.Append(startnewbootstraprowdiv);
    sb.Append("<h4><b>Data Models</b></h4>");
    sb.Append(EndDiv);
    sb.Append(startnewbootstraprowdiv);
    sb.Append("<ul>");
    foreach (var file in dataModelFilesList)
    {
        // Reads the same static cache as the tree, so every listed file must already be cached.
        var dataModelDoc = DataModelMainDocumentPage.DMCache[file];
        if (dataModelDoc.Entities.Count() > 0)
        {
            var filename = FilePath.GetFileNameWithoutExtension(dataModelDoc.Name);
            // Links to Data Model\<name>\<name>.html, the page that the document page's breadcrumb
            // also points to.
            sb.Append($"<li><a href=\"Data Model\\{WebUtility.HtmlEncode(FilePath.GetFileNameWithoutExtension(dataModelDoc.Name))}\\{WebUtility.HtmlEncode(filename)}.html\">{WebUtility.HtmlEncode(filename)}</a></li>");
        }
    }
    sb.Append("</ul>");
    sb.Append(EndDiv);
    sb.Append(EndDiv);
    sb.Append(EndDiv);
    sb.Append(EndDiv);
    sb.Append(htmlend);
    return sb;
}
    /// <summary>
    /// Root-relative, so both icons and tree arrows load from Images under this page's folder.
    /// </summary>
    public override string getImagePath(string Image)
    {
        return FilePath.Combine("Images", Image);
    }
    
}
