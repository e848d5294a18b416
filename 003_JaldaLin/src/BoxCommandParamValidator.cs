/*
 * Lists the keys whose values BoxCommandCache may drop when they match the cached command. Keys
 * outside this list are always resent. IsValid is a linear search over these 24 entries.
 */
using System;
using System.Linq;

namespace JaldaLin
{
    public static class BoxCommandParamValidator
    {
        public static readonly int[] KEYS =
        {
            6,
            51,
            805,
            8,
            32,
            10001,
            43,
            64,
            36,
            60,
            12,
            13,
            14,
            15,
            16,
            17,
            18,
            19,
            20,
            21,
            22,
            23,
            7006,
            10002,
        };

        public static bool IsValid(int key)
        {
            return KEYS.Contains(key);
        }

    }
}
