/*
 * Imputation choices for missing values: numeric columns may use mean, median or most_frequent,
 * categorical ones only most_frequent.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum MissingValueNumeric
    {
        [EnumDescription("Mean")]
        mean,
        [EnumDescription("Median")]
        median,
        [EnumDescription("Most Frequent")]
        most_frequent
    }

       public enum MissingValueCategorical
    {
        [EnumDescription("Most Frequent")]
        most_frequent,

    }
}
