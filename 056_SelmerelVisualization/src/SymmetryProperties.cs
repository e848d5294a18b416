/*
 * Symmetry plot settings holding X axis values and a data column position, and reporting that
 * input needs sorting.
 */
using System;
using System.Collections.Generic;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class SymmetryProperties : PlotPropertiesBase
    {
        public List<double> XAxisData = new List<double>();

        public int DataIndex;

        public SymmetryProperties()
        {
            Title = "Symmetry";
            plotType = PlotType.Symmetry;
        }

        public override bool NeedsSorting => true;
    }
}
