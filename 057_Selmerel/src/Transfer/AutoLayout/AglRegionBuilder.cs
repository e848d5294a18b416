/*
 * Produces a report layout by wrapping all the lines in a table through AglTable.Create and
 * letting that table fill in the given layout.
 */
namespace Selmerel.Transfer.AutoLayout;

public class AglRegionBuilder
{
    private readonly string FilePath;
    private readonly ReportLine[] Lines;

    private readonly int MaxLineLength;

    public AglRegionBuilder(ReportLine[] lines, int maxLineLength, string filePath)
    {
        Lines = lines;
        MaxLineLength = maxLineLength;
        FilePath = filePath;
    }

    public ReportLayout CreateLayout(ReportLayout layout)
    {
        var aglTable = AglTable.Create(Lines, MaxLineLength);
        var completedLayout = aglTable.BuildLayout(layout);

        return completedLayout;
    }
}
