/*
 * Carries one export's settings; a log file is requested by default since AddLogFile starts true.
 */
namespace Selmerel.Transfer;

public class ExportConfiguration
{
    public bool AddLogFile { get; set; } = true;
    public FlowDocumentItemAction Action { get; set; }
    public string ExportName { get; set; }
    public string FilePath { get; set; }
    public bool ExportMode { get; set; }
}
