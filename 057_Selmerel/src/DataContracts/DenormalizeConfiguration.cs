/*
 * Denormalize settings: the key fields, the denormalize type, flags for sorting input and case
 * sensitivity, and the pivot values.
 */
using Selmerel.Transfer;

namespace Selmerel.DataContracts
{
    public class DenormalizeConfiguration
    {
        public string[] KeyFields { get; set; }
        public DenormalizeType DenormalizeType { get; set; }
        public bool SortInput { get; set; }
        public bool IsCaseSensitive { get; set; }
        public string[] PivotValues { get; set; }
    }

}
