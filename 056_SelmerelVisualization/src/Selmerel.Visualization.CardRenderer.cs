/*
 * Builds a standalone HTML page that shows one value as a card. GetInitialRendererCode produces
 * the document head, the opening of the body and the style block. GetBussinessUi produces the card
 * content for one value, followed by a script fragment. GetClosingRendererCode closes the body and
 * the html element. Joined in that order, the three pieces form one complete page. InitializeUi
 * returns nothing, so column names play no part in card output.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Visualization;

public class CardRenderer : IMetricRenderer
{
	public string GetClosingRendererCode()
	{
		var sb = new StringBuilder();
		sb.Append(Localizable.Strings.bodyn);
		sb.Append(Localizable.Strings.htmln);
		return sb.ToString();
	}

	public string AddStyles()
	{
		var sb = new StringBuilder();
		// Builds one CSS text by plain concatenation of resource strings and literal "}\n" pieces.
		// Each literal brace must stay between the strings it separates, or the rule blocks no
		// longer match.
		sb.Append(Localizable.Strings.stylen
                  + Localizable.Strings.card
                  + Localizable.Strings.displayFlexn
                  + Localizable.Strings.justifycontentCentern
                  + Localizable.Strings.alignitemsCentern
                  + Localizable.Strings.height100vhn
                  + Localizable.Strings.backgroundcolorRgba841121981n
                  + "}\n"
                  + Localizable.Strings.h1 + Localizable.Strings.colorWhiten
                  + Localizable.Strings.fontsizeCalc5_8vw7vhn + "}\n"
                  + Localizable.Strings.h6 + Localizable.Strings.colorWhiten
                  + Localizable.Strings.fontsizeCalc2_5vw3_7vhn + "}\n"
                  + Localizable.Strings.stylen1);
		return sb.ToString();
	}

	public string GetInitialRendererCode(string topHeader)
	{
		var sb = new StringBuilder();
		sb.Append(AddInitialCode(topHeader));
        return sb.ToString();
	}

	public string InitializeUi(IEnumerable<string> colNames)
	{
        // A card has no table columns, so colNames is ignored and no markup is produced.
        return string.Empty;
    }

	public string GetBussinessUi(MetricPropertiesBase properties, object value)
	{
		// The 'as' cast turns any other properties type, or null, into an empty result rather than
		// an exception.
		var cardProperties = properties as CardMetricProperties;
		if (cardProperties == null)
		{
			return string.Empty;
		}
		var sb = new StringBuilder();
		// Title, value and unit are each HTML-encoded, so markup characters in them show as text.
		// The value goes through Convert.ToString first, so any object type can be shown.
		sb.Append($"<h6>{WebUtility.HtmlEncode(cardProperties.Title)}</h6>\n");
		sb.Append($"<h1>{WebUtility.HtmlEncode(System.Convert.ToString(value))}</h1>\n");
		sb.Append($"<h6>{WebUtility.HtmlEncode(cardProperties.Unit)}</h6>\n");
		// The script from SetBackgroundColor is appended after each card's markup.
		sb.Append(SetBackgroundColor());
		return sb.ToString();
    }

	private string AddInitialCode(string heading)
	{
        // Emits the document head from resource strings and opens the body, then appends the style
        // block from AddStyles.
        return Localizable.Strings.DOCTYPEHtmln
               + Localizable.Strings.htmlLangenn
               + Localizable.Strings.headn
               + Localizable.Strings.metaCharsetutf8n
               + Localizable.Strings.metaNameviewportContentwidthDeviceWidthInitialScale1n
               + Localizable.Strings.linkRelstylesheetHrefhttpsmaxcdn_bootstrapcdn_combootstrap4_5_2cssbootstrap_min_cssn                    
               + Localizable.Strings.scriptSrchttpsajax_googleapis_comajaxlibsjquery3_5_1jquery_min_jsscriptn
               + Localizable.Strings.headn1
               + Localizable.Strings.bodyClasscardn
                                  + AddStyles();
    }

	public string SetBackgroundColor()
	{
		// Joins three resource strings into a script fragment. GetBussinessUi appends it after
		// every card.
		return  Localizable.Strings.scriptFunctionSetBackgroundColorColorCode 
        + Localizable.Strings.document_getElementsByClassNamecard0_style_backgroundColorColorCoden
        + Localizable.Strings.scriptn;
    }
}
