/*
 * Bundles a name-value region's pattern text, region number and starting line, built by AGL when
 * adding fields and handed to the viewer's SetPatternText.
 */
namespace Selmerel.TransferFlowUI.TextReport.AutoLayout
{
    public class AGLRegionInfo
    {
        public string PatternText { get; set; }
        /// <summary>
        /// AGL numbers name-value regions after the tabular tables: name-value table number plus
        /// tabular table count.
        /// </summary>
        public int RegionNumber { get; set; }
        /// <summary>
        /// AGL passes the line's index in the report lines here, not its position within the
        /// non-tabular lines.
        /// </summary>
        public int StartingLineNumber { get; set; }

        public AGLRegionInfo(string patternText, int regionNumber, int startLineNumber)
        {
            PatternText = patternText;
            RegionNumber = regionNumber;
            StartingLineNumber = startLineNumber;
        }
    }
}
