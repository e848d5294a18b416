/*
 * Shared layout constants for licence keys, plus the seeded shuffles that scramble and unscramble
 * key characters. The alphabet has 24 symbols, and the bit fields sum to 98, of which 6 are check
 * bits. ShuffleChars and UnShuffleChars are inverses only when both draw the same sequence from
 * System.Random for the same seed.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Selmerel.Licensing
{
    public static class LicenseKeyConstants
    {
        public const int KEY_LENGTH = 28;

        public static char[] validChars = "2346789BCDFGHJKMPQRTVWXY".ToCharArray();

        public const int SIZE_DATE = 16;
        public const int SIZE_PACKAGE = 16;
        public const int SIZE_SETTINGS = 16;
        public const int SIZE_FEATURES = 40;
        public const int SIZE_TIER = 4;
        /// <summary>
        /// 13823 is 24³ − 1, the largest value three base-24 characters can hold; LicenseKeyNetCore
        /// reads both the seed and the client limit from three characters.
        /// </summary>
        public const int SEED_VALUE_MAX = 13823;
        public const int NUM_CLIENT_MAX = 13823;
        public const int SIZE_CHECKBITS = 6;
        public const int TOTAL_SIZE = SIZE_DATE + SIZE_PACKAGE + SIZE_SETTINGS + SIZE_FEATURES + SIZE_TIER + SIZE_CHECKBITS; // 98

        /// <summary>
        /// Swaps each position with a random index anywhere in the list. Because the result is
        /// fixed for a given seed, the decoder can rebuild the same alphabet the encoder used.
        /// </summary>
        public static char[] ShuffleValidChars(int seed)
        {
            Random r = new Random(seed);
            List<char> output = new List<char>(validChars);
            for (int i = 0; i < output.Count; i++)
            {
                int swapIndex = r.Next(output.Count);
                var letter = output[i];
                output[i] = output[swapIndex];
                output[swapIndex] = letter;
            }
            return output.ToArray();
        }

        public static string ShuffleChars(int seed, string key)
        {
            Random r = new Random(seed);
            List<char> output = new List<char>(key);
            for (int i = 0; i < output.Count; i++)
            {
                int swapIndex = r.Next(output.Count);
                var letter = output[i];
                output[i] = output[swapIndex];
                output[swapIndex] = letter;
            }
            return new string(output.ToArray());
        }

        /// <summary>
        /// Draws the same n numbers but stores the k-th one at index n−1−k, then undoes the swaps
        /// from last to first. With draws d0, d1, d2, the shuffle swaps (0,d0), (1,d1), (2,d2), and
        /// this swaps (2,d2), (1,d1), (0,d0).
        /// </summary>
        internal static string UnShuffleChars(int seed, string key)
        {
            // Rebuild Random
            Random r = new Random(seed);

            // convert key to list
            List<char> output = new List<char>(key);

            // array to hold indexed random numbers
            int[] randomNumbers = new int[output.Count];
            int i;
            for (i = output.Count - 1; i >= 0; i--)
            {
                randomNumbers[i] = r.Next(output.Count);
            }

            i = 0;
            int j = output.Count - 1;
            while (i < output.Count)
            {
                // reverse first swap
                var letter = output[j];
                output[j] = output[randomNumbers[i]];
                output[randomNumbers[i]] = letter;
                i++;
                j--;
            }

            return new string(output.ToArray());
        }
    }
}
