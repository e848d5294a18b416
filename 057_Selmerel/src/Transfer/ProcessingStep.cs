/*
 * Names record processing stages in this order: Unknown, Reading, source validation and filtering,
 * Mapping, destination validation and filtering, Writing, Reconcile, then WaitingToBePrepared.
 * Unknown is the default.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public enum ProcessingStep
    {
        Unknown,
        Reading,

        [EnumDescription("Source Validation")]
        SourceValidation,

        [EnumDescription("Source Filter Checking")]
        SourceFilterChecking,
        Mapping,

        [EnumDescription("Destination Validation")]
        DestinationValidaton,

        [EnumDescription("Destination Filter Checking")]
        DestinationFilterChecking,
        Writing,
        Reconcile,
        WaitingToBePrepared
    }
}
