/*
 * TableInfo describes one table found in text: its first and last line numbers, the text of those
 * lines, and its header cells.
 */
using Selmerel.DataContracts;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class TableInfo
{
    public int StartLine { get; set; }
    public int EndLine { get; set; }
    public string StartLineText { get; set; }
    public string EndLineText { get; set; }
    public string[] Header { get; set; }
}

public class TableDetector
{
    public TableDetector()
    {
    }
}
