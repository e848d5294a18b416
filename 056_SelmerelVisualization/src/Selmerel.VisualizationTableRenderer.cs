/*
 * Builds an HTML page holding a striped table. GetInitialRendererCode produces the head, a tooltip
 * setup script, the opening of the body, the styles, the opening of the container and an encoded
 * heading. InitializeUi adds the table, a header row of encoded column names, and an open tbody.
 * GetClosingRendererCode closes tbody, table, the divs, body and html. GetBussinessUi returns
 * nothing for tables.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Visualization;

public class TableRenderer : IMetricRenderer
{
	public string GetInitialRendererCode(string topHeader)
	{
		var sb = new StringBuilder();
		sb.Append(AddInitialCode(topHeader));
		return sb.ToString();
	}

	public string InitializeUi(IEnumerable<string> colNames)
	{
		var html = new StringBuilder();
		// The header comes before the tbody. GetClosingRendererCode expects an open tbody, so
		// InitializeUi must run before it.
		InitializeTableHeader(colNames, html);
		html.Append(InitializeTableBody());
		return html.ToString();
    }

	public string AddStyles()
	{
		var sb = new StringBuilder();
		// Builds one CSS text, media queries included, by plain concatenation. The literal "}\n"
		// and "}\n}\n" pieces close rules and media blocks, so their positions must match the
		// strings around them.
		sb.Append(Localizable.Strings.stylen
                  + Localizable.Strings.containerfluid_row_col12
                  + Localizable.Strings.paddingleft5pxn
                  + Localizable.Strings.paddingright5pxn
                  + "}\n"
                  + Localizable.Strings.asteralogrecords_tableTh
                  + Localizable.Strings.backgroundcolor5470c6n
                  + Localizable.Strings.colorfffn
                  + "}\n"
                  + Localizable.Strings.tableTrTdP
                  + Localizable.Strings.margin0n
                  + "}\n"
                  + Localizable.Strings.tableTrTdPdatatoggletooltip
                  + Localizable.Strings.cursorPointern
                  + "}\n"
                  + Localizable.Strings.tableTd_tableTh
                  + Localizable.Strings.paddingleft0_3remn
                  + Localizable.Strings.paddingright0_3remn
                  + Localizable.Strings.fontsize1_8vwn
                  + "}\n"
                  + Localizable.Strings.mediamaxwidth991px
                  + Localizable.Strings.asteralogrecords_time
                  + Localizable.Strings.displayNonen
                  + "}\n"
                  + Localizable.Strings.asteralogrecords_tableTrTdnthchild5P
                  + Localizable.Strings.positionRelativen
                  + "}\n"
                  + Localizable.Strings.asteralogrecords_tableTrTdnthchild5Pbefore
                  + Localizable.Strings.content_n
                  + "}\n}\n"
                  + Localizable.Strings.mediamaxwidth767px
                  + Localizable.Strings.logheading
                  + Localizable.Strings.fontsize20pxn
                  + "}\n}\n"
                  + Localizable.Strings.mediamaxwidth480px
                  + Localizable.Strings.logheading
                  + Localizable.Strings.fontsize16pxn
                  + "}\n}\n"
                  + Localizable.Strings.stylen1);
		return sb.ToString();
	}

	public string GetClosingRendererCode()
	{
		// Closes tbody and table from InitializeUi, then four divs, body and html. The counts here
		// must match what the opening code emitted.
		return Localizable.Strings.tbodyn
               + Localizable.Strings.tablen
               + Localizable.Strings.divn
               + Localizable.Strings.divn
               + Localizable.Strings.divn
               + Localizable.Strings.divn
               + Localizable.Strings.bodyn
               + Localizable.Strings.htmln;
    }

	public string GetBussinessUi(MetricPropertiesBase properties, object value)
	{
		// Both the properties and the value are ignored, and no markup is produced.
		return string.Empty;
	}

	private string InitializeTableBody()
	{
        return "<tbody>\n";
    }

	private static void InitializeTableHeader(IEnumerable<string> colNames, StringBuilder html)
    {
        html.Append(Localizable.Strings.tableClasstableTablestripedAsteralogrecordsn);
        html.Append(Localizable.Strings.theadn);
        html.Append(Localizable.Strings.trn);
        // Each column name is HTML-encoded into its own th cell. An empty list gives a header row
        // with no cells, and a null list throws from ToList.
        colNames.ToList().ForEach(name => html.Append($"<th>{WebUtility.HtmlEncode(name)}</th>\n"));
        html.Append(Localizable.Strings.trn1);
        html.Append(Localizable.Strings.theadn1);
    }

    private string AddInitialCode(string heading)
    {
        // The inline script enables Bootstrap tooltips on elements marked data-toggle="tooltip"
        // once the document is ready. The heading is HTML-encoded into the centered h4.
        return Localizable.Strings.DOCTYPEHtmln
               + Localizable.Strings.htmlLangenn
               + Localizable.Strings.headn
               + Localizable.Strings.metaCharsetutf8n
               + Localizable.Strings.metaNameviewportContentwidthDeviceWidthInitialScale1n
               + Localizable.Strings.linkRelstylesheetHrefhttpsmaxcdn_bootstrapcdn_combootstrap4_0_0cssbootstrap_min_cssn
               + Localizable.Strings.scriptSrchttpscode_jquery_comjquery3_2_1_slim_min_jsscriptn
               + Localizable.Strings.scriptSrchttpscdnjs_cloudflare_comajaxlibspopper_js1_12_9umdpopper_min_jsscriptn
               + Localizable.Strings.scriptSrchttpsmaxcdn_bootstrapcdn_combootstrap4_0_0jsbootstrap_min_jsscriptn
               + Localizable.Strings.scriptn1
               +
               "$(document).ready(function() { \n$('[data-toggle=\"tooltip\"]').tooltip(); \n});\n"
               + Localizable.Strings.scriptn2
               + Localizable.Strings.headn1
               + Localizable.Strings.bodyn1
                                  + AddStyles()
                                  + Localizable.Strings.divClasscontainerfluidn
                                  + Localizable.Strings.divClassrown
                                  + Localizable.Strings.divClasscol12n
                                  + "<h4 class=\"log-heading text-center\" >" + WebUtility.HtmlEncode(heading) + "</h4>\n";
    }
}
