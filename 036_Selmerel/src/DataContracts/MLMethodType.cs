/*
 * Train or predict, each described by its command-line flag.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public enum MLMethodType
{
    [EnumDescription("--train")]
    Train,

    [EnumDescription("--predict")]
    Predict
}
