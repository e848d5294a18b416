/*
 * Adds category state to the shared plot settings: a constant limit of 500, a count and a name,
 * the category strings and a counter of handled records.
 */
using System.Collections.Generic;

namespace Selmerel.Visualization
{
    public class CategoricalPlotProperties : PlotPropertiesBase
    {
        public const int MaxCategories = 500;
        public int MaxCategoryCount;
        public string MaxCategoryName = string.Empty;

        public List<string> CategoriesData { get; set; } = new List<string>();

        public int TempCategoriesRecordHandled;
    }
}
