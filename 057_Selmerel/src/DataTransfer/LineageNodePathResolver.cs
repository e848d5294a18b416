/*
 * Turns a lineage item into the multi-line label shown on its graph node, following a
 * LineageDataFilter. The label holds the template name, then either a dot-joined form of a
 * consolidated name or the item name, and any remaining "||" separators become line breaks. A
 * data-source segment containing ';' is reduced to server, database and table parts picked out by
 * localized patterns.
 */
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class LineageNodePathResolver
{
    public LineageNodePathResolver()
    {
        
    }

    /// <summary>
    /// GetNodeName and its helpers read Filter, so an instance made with the parameterless
    /// constructor needs Filter assigned before use.
    /// </summary>
    public LineageDataFilter Filter { get; set; }

    public LineageNodePathResolver(LineageDataFilter filter)
    {
        Filter = filter;
    }

    public string GetNodeName(LineageItem node)
    {
        var name = "\n\n\n\n\n\n\n\n\n";
        // Digits and hyphens are removed from the template name; for example, "Join-2" becomes
        // "Join".
        name += Filter.HideActionName ? "" : Regex.Replace(node.TemplateName, @"[\d-]", string.Empty) + "\n";

        if (node.Name.Contains("Consolidated"))
        {
            name += GetDotNotationOfConnectionString(node.Name);
        }
        else
        {
            name += Filter.HidePaths ? RemovePath(node.Name): node.Name;
        }
        
        // Filter for show and hide the alias name
        if (Filter.HideActionAlias)
        {
            var array = name.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
            // Keeps the first and third "||" segments, or only the first when there are fewer than
            // three. The leading newlines and the template name sit in the first segment.
            name = array.Length > 2 ? array[0] + "\r\n" + array[2] : array[0];
        }

        return name.Replace("||", "\r\n");
    }

    private string GetDotNotationOfConnectionString(string nodeName)
    {
        var tokens = nodeName.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
        var resultStr = "";

        if (tokens.Length > 1)
        {
            var connectionString = tokens[1];

            var infoTokens = connectionString.Split(';');
            resultStr += infoTokens.Length > 1 ? GetDBInfoDotNotation(infoTokens) : infoTokens[0];
        }

        // Example: "Consolidated Data Source||Orders.csv||Amount" has no ';' in its second token,
        // so the result is "Orders.csv.Amount"; a name with a single token gives an empty string.
        if (tokens.Length == 3)
            resultStr = resultStr.TrimEnd('.') + "." + tokens[2];

        return resultStr;
    }

    private string GetDBInfoDotNotation(string[] connectionStringTokens)
    {
        // Under the filter defaults HideServerAndDBInfo is true, so only the table part is added.
        string resultStr = Filter.HideServerInfo || Filter.HideServerAndDBInfo ? "" : connectionStringTokens[0] + "\r\n"; // This is the Server

        var dbTable = connectionStringTokens[1]; // This is the DB and Table
        if (Filter.HideServerAndDBInfo == false)
        {
            // Takes the text after the first ':' in the DB pattern match; no match adds nothing.
            var dbTokens = (Regex.Match(dbTable, Localizable.Strings.DB1)).Groups[0].Value.Split(':');
            if (dbTokens.Length > 1)
            {
                resultStr += dbTokens[1];
            }
        }

        var table = Regex.Match(dbTable, Localizable.Strings.Table12).Groups?[0].Value;
        var tableTokens = table?.Split(':');
        if (tableTokens != null && tableTokens.Length > 1)
        {
            resultStr += tableTokens[1];
        }

        return resultStr;
    }

    public static string RemovePath(string absolutePath)
    {
        return absolutePath.GetLastNode('\\');
    }
}
