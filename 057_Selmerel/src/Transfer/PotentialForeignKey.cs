/*
 * Defines the options that tune key detection and the record of a child column found to reference
 * a candidate primary key.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class PotentialForeignKeyList : NamedObjectList<PotentialForeignKey>
    {
    }

    public class DbAnalyzerOptions
    {
        public double FkMatchThresholdPercentage { get; set; } = 100;
        public double PkDistinctThresholdPercentage { get; set; } = 100;
        /// <summary>
        /// Max PK field length. 
        /// </summary>
        public int MaxFieldLength { get; set; } = 30;
        public bool IsCaseSensitive { get; set; }
        /// <summary>
        /// The default of 0 requires parent and child declared lengths to be equal.
        /// </summary>
        public int MaxFkFieldLengthDiscrepancy { get; set; }
    }

    public class PotentialForeignKey : NamedBase
    {
        public int CompatibilityScore;
        /// <summary>
        /// The count of non-null child values with no equal parent value; only links where this is
        /// 0 are kept.
        /// </summary>
        public int NonMatchingRecordCount;

        public PotentialForeignKey()
        {
        }

        public PotentialForeignKey(ColumnAnalysis fk)
        {
            Name = fk.Name;
        }
    }
}
