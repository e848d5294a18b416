/*
 * Key sizes whose numeric values equal the bit counts, so casting _2048 gives 2048.
 */
using Selmerel.Core;

namespace Selmerel.Core{public enum EnumKeySize
{
    [EnumDescription("512")]
    _512 = 512,

    [EnumDescription("1024")]
    _1024 = 1024,

    [EnumDescription("2048")]
    _2048 = 2048,

    [EnumDescription("4096")]
    _4096 = 4096,
}}
