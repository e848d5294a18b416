/*
 * Mapping use cases; EnumDescription supplies display text for two of them, while Migration
 * carries none.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public enum MappingUseCase
    {
        Migration,

        [EnumDescription("Dimensional Modelling")]
        DimensionalModelling,

        [EnumDescription("Database Copy")]
        Copy
    }
}
