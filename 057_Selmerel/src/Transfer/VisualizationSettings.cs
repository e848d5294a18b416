/*
 * Holds HTML file names, a plot type and three per-category count arrays for visualization. The
 * count arrays start empty, and AssignSettings replaces both file names and all three arrays in
 * one call.
 */
using System;

namespace Selmerel.Transfer
{
    public class VisualizationSettings
    {
        public String HTMLFile { get; set; }
        public String GlobalHTMLFile { get; set; }
        public String PlotType { get; set; }
        public int[] healthyCount { get; set; } = Array.Empty<int>();
        public int[] invalidCount { get; set; } = Array.Empty<int>();
        public int[] missingCount { get; set; } = Array.Empty<int>();

        /// <summary>
        /// PlotType is left unchanged, and the arrays are stored by reference, not copied, so later
        /// changes by the caller show up here.
        /// </summary>
        public void AssignSettings (String GlobalHTMLFile, String HTMLFile, int[] healthyCount, int[] invalidCount, int[] missingCount)
        {
            this.GlobalHTMLFile = GlobalHTMLFile;
            this.HTMLFile = HTMLFile;
            this.healthyCount = healthyCount;
            this.invalidCount = invalidCount;
            this.missingCount = missingCount;
        }
    }
}
