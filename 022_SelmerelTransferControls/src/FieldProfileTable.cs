/*
 * Base for the per-type field profiles: subclasses fill dataType and missingValuesCount and
 * override the two output methods, whose defaults return empty text. The protected helpers build
 * the HTML by appending to one builder in order. InitializeTableElement opens a titled div and a
 * table with id t01, AddTableRow adds a two-cell row per statistic, and EndTableElement closes
 * both. StyleTableCode supplies the separate style block whose row rules target that t01 id.
 */
using System.Net;
using System.Text;

namespace Selmerel.TransferControls;

public class FieldProfileTable
{
	protected string dataType;

	protected int missingValuesCount;

	public virtual string GetProfileTableCode()
	{
		return string.Empty;
	}

	public virtual string GetParametersString()
	{
		return string.Empty;
	}

	protected StringBuilder InitializeTableElement(StringBuilder text)
	{
		text.Append("<div class=\"fieldTable\" style=\"border-style: solid; border-width: 5px; border-color: #F4F7F9; background-color: white; min-height: 300px; min-width: 400px;\">\n");
		text.Append("<h1 style=\"text-align: center; font-family: sans-serif; font-size: 18px; font-weight: bold; color: #505671\">Field Profile</h1>\n");
		text.Append("<table id=\"t01\">\n");
		return text;
	}

	protected StringBuilder AddTableRow(string heading, string value, StringBuilder text)
	{
		// Only the value is HTML-encoded, so data containing characters such as < or & shows as
		// text rather than markup.
		text.Append("    <tr>\n      <td>" + heading + "</td>\n      <td>" + WebUtility.HtmlEncode(value) + "</td>\n    </tr>\n");
		return text;
	}

	protected StringBuilder EndTableElement(StringBuilder text)
	{
		text.Append("</table>\n");
		text.Append("</div>\n");
		return text;
	}

	public string StyleTableCode()
	{
		return AddTableStylingCode(new StringBuilder()).ToString();
	}

	private StringBuilder AddTableStylingCode(StringBuilder text)
	{
		text.Append("<style>\n    table {\n      width: 80%;\n      font-size:70%;\n      font-family: Helvetica;\n      margin-left: auto;\n      margin-right: auto;\n    }\n    table, td {\n      border: 5px solid white;\n      border-collapse: collapse;\n    }\n    td {\n      padding: 7px;\n      text-align: left;\n    }\n    #t01 tr:nth-child(even) {\n      background-color: #ecf1f4;\n    }\n    #t01 tr:nth-child(odd) {\n     background-color: #f3f7f8;\n    }\n</style>");
		return text;
	}
}
