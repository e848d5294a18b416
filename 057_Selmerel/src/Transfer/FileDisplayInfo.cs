/*
 * Groups an array of report lines, which starts empty, with a display text and a maximum line
 * length.
 */
namespace Selmerel.Transfer;

public class FileDisplayInfo
{
    public ReportLine[] Lines = [];
    public string FileDisplayText;
    public int MaxLineLength;
}
