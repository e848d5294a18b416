/*
 * Carries, with no logic of its own, a current and a replacement data type and database type,
 * flags that select length and scale changes, and current, minimum, maximum and replacement values
 * for length and scale. All length values are long. Current and replacement scale are int, while
 * minimum and maximum scale are long.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class LayoutFieldPropertyChange
    {
        public DataType CurrentDataType { get; set; }
        public string CurrentDBType { get; set; }
        public DataType ReplaceWithDataType { get; set; }
        public string ReplaceWithDBType { get; set; }

        public bool ChangeLength { get; set; }
        public bool ChangeFixedLength { get; set; }
        public bool ChangeRangeLength { get; set; }
        public bool ChangeScale { get; set; }
        public bool ChangeFixedScale { get; set; }
        public bool ChangeRangeScale { get; set; }
        public long CurrentLength { get; set; }
        public long MinimumLength { get; set; }
        public long MaximumLength { get; set; }
        public long ReplaceWithLength { get; set; }

        public int CurrentScale { get; set; }
        public long MinimumScale { get; set; }
        public long MaximumScale { get; set; }
        public int ReplaceWithScale { get; set; }
    }
}
