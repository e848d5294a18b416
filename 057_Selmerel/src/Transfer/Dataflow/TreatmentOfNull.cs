/*
 * Six null treatments with EnumDescription texts; implicit values run from 0 to 5, Mean being 4
 * and Median 5.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum TreatmentOfNull
    {
        /// <summary>
        /// MissingValue, value 0, is described as Assume No Missing Value.
        /// </summary>
        [EnumDescription("Assume No Missing Value")]
        MissingValue,

        [EnumDescription("Listwise Deletion")]
        ListwiseDeletion,

        [EnumDescription("Pairwise Deletion")]
        PairwiseDeletion,

        [EnumDescription("Interpolate")]
        Interpolate,

        [EnumDescription("Mean")]
        Mean,

        [EnumDescription("Median")]
        Median,
    }
}
