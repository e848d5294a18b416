/*
 * Holds histogram settings and computes the bin count and bin width from binningMethod. Automatic
 * binning is on by default, with the Sturges formula. CalculateBins and CalculateWidth use the
 * same rule, so a width from CalculateWidth splits the range into about as many bins as
 * CalculateBins returns.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    /// <summary>
    /// Holds the properties of the Histogram plot.
    /// </summary>
    [Serializable]
    public class HistogramProperties : PlotPropertiesBase, ISupportsDataField, ISupportsDataLabels
    {
        public List<double> XAxisData { get; set; }= new List<double>();
        public List<List<double>> XAxisDataFrame { get; set; } = new List<List<double>>();
        public List<string> Fields { get; set; } = new List<string>();
        public bool isAutoBins { get; set; } = true;
        /// <summary>
        /// Defaults to 2, the same value both calculations fall back to when no case matches.
        /// </summary>
        public int NumberOfBins { get; set; } = 2;
        public BinningMethod binningMethod { get; set; } = BinningMethod.SturgesFormula;
        public double Height { get; set; } = 1;
        public string DataFieldName { get; set; } = string.Empty;
        public HistogramProperties()
        {
            Title = "Histogram";
            plotType = PlotType.Histogram;
        }

        public override bool SupportsMappedDataType => false;
        public override bool SupportsInverted => false;
        public override bool SupportsDataZoom => false;
        public bool IsWidthDefined { get; set; }
        public bool IsCumulative { get; set; }
        public int AxisLabelRotation { get; set; }

        public bool ShowDataLabels => (ShowLabelsInside);
        public bool ShowLabelsInside { get; set; }

        /// <summary>
        /// Sturges: n=100 gives ceil(log2 100)=ceil(6.64)=7, plus 1, so 8 bins. Square root: n=10
        /// gives ceil(3.16)=4. Rice: n=27 gives ceil(2*3)=6. With n=1, Sturges and square root give
        /// 1 bin and Rice gives 2. Any other method returns 2.
        /// </summary>
        public int CalculateBins(int n)
        {
            int numberOfBins = 2;
            switch (binningMethod)
            {
                case BinningMethod.SquareRoot:
                    numberOfBins = (int)(Math.Ceiling(Math.Sqrt(n)));
                    break;

                case BinningMethod.SturgesFormula:
                    numberOfBins = (int)Math.Ceiling(Math.Log(n, 2)) + 1;
                    break;

                case BinningMethod.RiceRule:
                    numberOfBins = (int)(Math.Ceiling((2 * (Math.Pow(n, (1.0 / 3))))));
                    break;
            }
            return numberOfBins;
        }

        /// <summary>
        /// Divides the range by the bin count of the chosen rule and rounds to 2 decimals. Only
        /// Sturges applies a ceiling. For example, max 100, min 0 and n=100 with Sturges gives
        /// 100/8=12.5. Range 10 and n=10 with square root gives 10/3.162, rounded to 3.16. Other
        /// methods return 2.
        /// </summary>
        public double CalculateWidth(int n, double max, double min)
        {
            double width = 2;
            switch (binningMethod)
            {
                case BinningMethod.SquareRoot:
                    width = (max - min) / Math.Sqrt(n);
                    break;

                case BinningMethod.SturgesFormula:
                    width = (max - min) / ((Math.Ceiling(Math.Log2(n)) + 1));
                    break;

                case BinningMethod.RiceRule:
                    width = (max - min) / (2 * Math.Cbrt(n));
                    break;
            }
            return (Math.Round(width, 2));
        }

        public int DataIndex { get; set; }
    }
}
