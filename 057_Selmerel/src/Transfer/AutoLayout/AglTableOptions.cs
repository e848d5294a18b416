/*
 * Tunable thresholds and cluster size limits for table detection, held as public fields with
 * default values.
 */
namespace Selmerel.Transfer.AutoLayout;

public class AglTableOptions
{
    public double DataLineMatchThresholdPct = 0.8;
    public int HeaderLineCount = -1;
    public int MaxMultiLineClusterSize = 10;
    public int MinMultiLineClusterSize = 1;
    public int MinMultilineRecordCount = 2;
    public int MinTableLineCountForMultiRows = 10;
}
