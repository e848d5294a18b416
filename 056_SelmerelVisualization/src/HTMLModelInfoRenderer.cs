/*
 * Builds an HTML model-information page from string fragments that a caller concatenates in order:
 * InitializeCode emits the document start and head with its stylesheet, InitializeBodyHeader opens
 * the body, the table, box, pipeline and div helpers produce the content, and EndBodyTag and
 * EndHTMLTag close the page. Every method returns a new string and the class keeps no state, and
 * user-supplied text is HTML-encoded before insertion. Open and close helpers come in pairs the
 * caller must balance. The textual-information hooks return null here and subclasses supply them
 * by overriding, as HTMLPreAnalyticsTestingRenderer does for two of them.
 */
using System.Net;

namespace Selmerel.Visualization;

public class HTMLModelInfoRenderer
{
    /// <summary>
    /// The head loads Bootstrap and jQuery from CDNs and defines the t01 table striping, the boxed
    /// and contentBox pipeline styles, and the collapsible/content pair: content starts at
    /// max-height 0 with hidden overflow, which AddCollapseScript changes to expand a box. The
    /// doubled backslashes reach CSS as single-backslash escapes for the closed and active markers.
    /// </summary>
    public virtual string InitializeCode()
    {
        return "<!DOCTYPE html>\n" +
               "<html style=\"height: 85%; margin:10px\">\n" +
               "<link rel=\"stylesheet\" href=\"https://maxcdn.bootstrapcdn.com/bootstrap/3.3.7/css/bootstrap.min.css\">\n" +
               "<script src=\"https://ajax.googleapis.com/ajax/libs/jquery/1.12.4/jquery.min.js\"></script>\n" +
               "<script src=\"https://maxcdn.bootstrapcdn.com/bootstrap/3.3.7/js/bootstrap.min.js\"></script>\n" +
               "  <head>\n" +
               "      <style>\n" +
               "      table {\n" +
               "          width: 40%;\n" +
               "          font-size:80%;\n" +
               "          font-family: Helvetica;\n" +
               "      }\n" +
               "      table, td {\n" +
               "          border: 5px solid white;\n" +
               "          border-collapse: collapse;\n" +
               "      }\n" +
               "      td, th {\n" +
               "          padding: 7px;\n" +
               "          text-align: left;\n" +
               "          overflow:hidden;\n" +
               "           white-space:nowrap;\n" +
               "      }\n" +
               "      #t01 tr:nth-child(even) {\n" +
               "          background-color: #ecf1f4;\n" +
               "      }\n" +
               "      #t01 tr:nth-child(odd) {\n" +
               "          background-color: #f3f7f8;\n" +
               "      }\n" +
               "      .boxed {\n" +
               "          border-radius: 15px; \n" +
               "          border: 5px solid white; \n" +
               "          border-collapse: collapse; \n" +
               "          font-size:85%; \n" +
               "          font-family: Helvetica; \n" +
               "          background-color: #ecf1f4; \n" +
               "          padding: 7px; \n" +
               "          text-align: left; \n" +
               "          font-weight: bold; \n" +
               "          display: inline-block; \n" +
               "          float: left; \n" +
               "      }\n" +
               "      .contentBox { \n" +
               "          margin: 2px; \n" +
               "          border-collapse: collapse; \n" +
               "          font-size: 85%; \n" +
               "          font-family: Helvetica; \n" +
               "          padding: 2px; \n" +
               "          text-align: left; \n" +
               "          font-weight: normal; \n" +
               "          display: block; \n" +
               "      }\n" +
               "      .collapsible {\n" +
               "          background-color: #ecf1f4;\n" +
               "          cursor: pointer;\n" +
               "          padding: 10px;\n" +
               "          width: 95%;\n" +
               "          border: none;\n" +
               "          text-align: left;\n" +
               "          outline: none;\n" +
               "          border-radius: 15px;\n" +
               "          margin: 5px;\n" +
               "      }\n" +
               "      .collapsible:after {\n" +
               "          content: '\\002B';\n" +
               "          color: black;\n" +
               "          font-weight: bold;\n" +
               "          float: left;\n" +
               "          margin-right: 5px;\n" +
               "      }\n" +
               "      .active:after {\n" +
               "          content: '\\2212';\n" +
               "       }\n" +
               "      .content {\n" +
               "          width: 90%;\n" +
               "          padding: 0 18px;\n" +
               "          max-height: 0;\n" +
               "          overflow: hidden;\n" +
               "          transition: max-height 0.2s ease-out;\n" +
               "      }\n" +
               "      </style>\n" +
               "  </head>\n";
    }

    public virtual string InitializeBodyHeader()
    {
        // Opens the body that InitializeCode leaves for the caller; EndBodyTag closes it.
        return "  <body>\n";
    }

    public virtual string InitializeSetColumnFields(string type)
    {
        // Returns null; HTMLPreAnalyticsTestingRenderer overrides it to render an encoded heading.
        return default;
    }

    public virtual string TextualInformationLinearRegression(string dependentElement, string errorType,
        int coefficients, int recordCount)
    {
        // Like every other textual-information hook below, this returns null until a subclass
        // overrides it.
        return default;
    }

    public virtual string TextualInformationLinearRegressionGLS(string dependentElement, string errorType,
        string method, string varianceFunction, int coefficients, int recordCount)
    {
        return default;
    }

    public virtual string TextualInformationLinearRegressionPLS(string dependentElement, string errorType,
        string shrinkageMethod, string tuningParameter, int coefficients, int recordCount)
    {
        return default;
    }

    public virtual string AddTextualInformation(object[] obj)
    {
        return default;
    }

    public virtual string AddTextualInformationGLS(object[] obj)
    {
        return default;
    }

    public virtual string AddTextualInformationPA(string text)
    {
        return default;
    }

    public virtual string AddTextualInformationPLS(object[] obj)
    {
        return default;
    }

    public virtual string TextualInformationGLM(string dependentElement, string familyFunction, string methodParam,
        int coefficients, int recordCount)
    {
        return default;
    }

    public virtual string TextualInformationDT(string dependentElement, string algoType, string qualityMeasure,
        string splitStrategy, int numberofIndependentVariables, int numberofObservation)
    {
        return default;
    }

    public virtual string TextualInformationAutoML(string dependentElement, string problemType, string rankingMetric,
        int numberofObservation, int numberofIndependentVariables)
    {
        return default;
    }

    public virtual string TextualInformationAutoMLPipepline(string optimzationObject,
        int numberofFeatures, string trainingTime)
    {
        return default;
    }

    public virtual string AddTextualInformationDT(object[] obj)
    {
        return default;
    }

    public virtual string AddTextualInformationGLM(object[] obj)
    {
        return default;
    }

    public virtual string SetColumnFields(string name)
    {
        // Encodes the name and places it between the localized Strings.th and Strings.thn values;
        // only the name is encoded, and the two localized parts are inserted as they are.
        return Selmerel.Localization.Localizable.Strings.th + WebUtility.HtmlEncode(name) + Selmerel.Localization.Localizable.Strings.thn;
    }

    public virtual string TableRowStartTag()
    {
        return "      <tr>\n";
    }

    public virtual string TableRowEndTag()
    {
        return "      </tr>\n";
    }

    public virtual string AddTableEmptyCell()
    {
        return "      <td></td>\n";
    }

    public virtual string AddTableElement(string value)
    {
        // HtmlEncode turns characters such as < and & into entities, so a value like 'a<b' shows
        // literally instead of becoming markup.
        return "          <td>" + WebUtility.HtmlEncode(value) + "</td>\n";
    }

    public virtual string AddTableElementBold(string value)
    {
        return "          <td><b>" + WebUtility.HtmlEncode(value) + "</b></td>\n";
    }

    public virtual string AddTableElementWithNewLine(string value)
    {
        // Requires a newline in value: 'R2\n0.93' yields R2, a break, then italic 0.93; parts
        // after a second newline are dropped, and a value without a newline makes twoValues[1]
        // throw IndexOutOfRangeException.
        var twoValues = value.Split("\n", StringSplitOptions.None);
        return "          <td>" + WebUtility.HtmlEncode(twoValues[0]) + "<br><i>" + WebUtility.HtmlEncode(twoValues[1]) + "</i></td>\n";
    }

    public virtual string StartTableTag()
    {
        // Uses id t01 so the stylesheet's alternating row colors apply.
        return "<table id =\"t01\">\n";
    }

    public virtual string StartCollabsableBox(string boxName, string measurementUnit, string measurementValue)
    {
        // Emits the toggle button followed directly by an opened content div that is left
        // unclosed; the caller must close it with AddEndDivs, and AddCollapseScript depends on
        // that div being the button's next element sibling.
        return "<button class=\"collapsible\"><b>" + WebUtility.HtmlEncode(boxName) + "</b>\n<p style = \"float: right; width:350px; margin: 0px;\"><b>" + WebUtility.HtmlEncode(measurementUnit) + ": " + WebUtility.HtmlEncode(measurementValue) + "</b></p></button>\n<div class = \"content\" >\n";
    }

    public virtual string AddPipelineBox(string boxName)
    {
        // Opens two divs, an inline-flex wrapper and the boxed panel, so two AddEndDivs calls are
        // needed to close it.
        return "<div style = \"display:inline-flex;\" >\n<div class = \"boxed\" >\n" + WebUtility.HtmlEncode(boxName) + "<hr style=\"height: 2px; margin: 0px;color: white; background-color:white\">\n";
    }

    public virtual string AddRightSidedArrow()
    {
        return "<span style = \"margin:5px; display:inline-flex;\" ><big><big><big><big>&#8594;</big></big></big></big></span>\n";
    }

    public virtual string AddPipelineContent(string content)
    {
        return "<div class = \"contentBox\" >" + WebUtility.HtmlEncode(content) + "</div>\n";
    }

    public virtual string StartTableTag(int widthPercentage)
    {
        // The inline width overrides the 40% table width from the stylesheet; the number is not
        // range-checked, so 60 gives width:60%.
        return "<table id =\"t01\" style=\"width:" + widthPercentage.ToString() + "%\">\n";
    }

    public virtual string AddDivs()
    {
        // Opens two nested divs that need two AddEndDivs calls.
        return "<div class=\"clearfix\">\n" +
              "<div class=\"pull-left\">\n";
    }

    public virtual string AddDiv(int widthPercentage)
    {
        // Opens one div of the given percentage width with hidden overflow; close it with
        // AddEndDivs.
        return "<div style = \"width: " + widthPercentage.ToString() + "%; overflow:hidden;\" >\n";
    }
    public virtual string AddDivFloatRight()
    {
        return "<div class=\"float-xl-right\">\n";
    }

    public virtual string AddHorizontalLine()
    {
        return "<hr style=\"height: 3px; border-width:0; color: gray; background-color:gray\">\n";
    }

    public virtual string AddEndDivs()
    {
        // Closes exactly one div per call despite the plural name, so each div opened by the
        // helpers above needs its own call.
        return "</div>\n";
    }

    public virtual string AddBreakPoint()
    {
        return "<br>\n";
    }

    public virtual string AddTitle(string title)
    {
        return "<h3 style=\"text-align: left; font-family: sans-serif; font-size: 15px; color: #333333\"><b>" + WebUtility.HtmlEncode(title) + "</b></h3>\n";
    }

    public virtual string EndTableTag()
    {
        return "</table>\n";
    }

    public virtual string EndBodyTag()
    {
        return "</body>\n";
    }

    public virtual string EndHTMLTag()
    {
        return "</html>\n";
    }

    /// <summary>
    /// Unlike the other helpers, AddNote and AddCollapseScript are not virtual, so subclasses
    /// cannot replace them.
    /// </summary>
    public string AddNote(string note)
    {
        return "<p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\"><i>" + WebUtility.HtmlEncode(note) + "</i></p>\n";
    }

    public string AddCollapseScript(){
        // The script runs once and attaches click handlers only to collapsible buttons already in
        // the page, so it must be appended after them. A click toggles active and either clears
        // maxHeight, falling back to the stylesheet's 0, or sets it to scrollHeight pixels so the
        // transition expands the content.
        return "<script>\n" +
            "var coll = document.getElementsByClassName(\"collapsible\");\n" +
            "var i;\n" +
            "for (i = 0; i < coll.length; i++)\n" +
            "{\n" +
            "    coll[i].addEventListener(\"click\", function() {\n" +
            "        this.classList.toggle(\"active\");\n" +
            "        var content = this.nextElementSibling;\n" +
               "        if (content.style.maxHeight)\n"+
                    "        {\n"+
                     "            content.style.maxHeight = null;\n"+
                  "        }\n" +
                   "        else\n" +
                  "        {\n" +
                   "            content.style.maxHeight = content.scrollHeight + \"px\"; \n" +
                "        } \n" +
            "   }); \n" +
        "} \n" +
        "</script>\n";

    }
}
