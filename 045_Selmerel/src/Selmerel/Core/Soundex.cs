/*
 * Turns a string into a four-character sound code: the first letter lowercased, then up to three
 * digits from letter groups, padded with '0'. SoundexUtils adds helpers that strip non-letters and
 * count matching positions between two codes.
 */
using System;
using System.Linq;

namespace Selmerel.Core
{
    /// <summary>
    /// Computes the four-character Soundex code of a string.
    /// </summary>
    public static class SoundexImp
    {
        static SoundexImp()
        {
            Sn = new char[128];
            Sn.SetAll('0');
            // Lowercase ASCII letters map to digits 1 to 6; letters given no digit here keep '0'
            // and are dropped by step 3.
            Sn['b'] = Sn['f'] = Sn['p'] = Sn['v'] = '1';
            Sn['c'] = Sn['g'] = Sn['j'] = Sn['k'] = Sn['q'] = Sn['s'] = Sn['x'] = Sn['z'] = '2';
            Sn['d'] = Sn['t'] = '3';
            Sn['l'] = '4';
            Sn['m'] = Sn['n'] = '5';
            Sn['r'] = '6';
        }

        private static readonly char[] Sn;

        public static string GetSoundex(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            var soundex = new char[4];
            var idx = 0;
            // 1. Keep the first letter.
            // 2. Skip non-letters and letters that repeat the previous character.
            // 3. Skip letters that have no digit.
            for (var i = 0; i < str.Length && idx < 4; i++)
            {
                var c = Char.ToLower(str[i]);
                if (Char.IsLetter(c))
                {
                    // This skips only the same letter repeated, comparing raw characters, so
                    // different letters with the same digit each add one. Example: Robert gives r,
                    // then skips o, then b=1, skips e, r=6, t=3, giving r163. A string without
                    // letters gives 0000.
                    if (idx == 0 || Char.ToLower(str[i - 1]) != c)
                    {
                        if (idx == 0)
                        {
                            soundex[idx++] = c; // 1
                        }
                        else if (c < Sn.Length && Sn[c] != '0') // 3
                        {
                            soundex[idx++] = Sn[c];
                        }
                    }
                }
            }
            // 4. Pad with '0' up to four characters.
            for (var i = idx; i < 4; i++)
            {
                soundex[i] = '0';
            }

            return new string(soundex);
        }
    }

    internal sealed class SoundexUtils
    {
        /// <summary>
        /// Keeps only letters and uppercases them; null or empty input is returned unchanged.
        /// </summary>
        internal static string clean(string str)
        {
            if (str is null || str.Length == 0)
            {
                return str;
            }
            var len = str.Length;
            var dest = new char[len];
            var j = 0;
            for (var i = 0; i < len; i++)
            {
                if (Char.IsLetter(str[i]))
                {
                    dest[j++] = str[i];
                }
            }
            if (j == len)
            {
                return str.ToUpper();
            }
            return new string(dest, 0, j).ToUpper();
        }

        internal static int difference(string s1, string s2)
        {
            return differenceEncoded(s1, s2);
        }

        private static int differenceEncoded(string es1, string es2)
        {
            if (es1 is null || es2 is null)
            {
                return 0;
            }
            // Counts equal characters at equal positions over the shorter length, so R163 against
            // R150 gives 2.
            var lengthToMatch = Math.Min(es1.Length, es2.Length);
            var diff = 0;
            for (var i = 0; i < lengthToMatch; i++)
            {
                if (es1[i] == es2[i])
                {
                    diff++;
                }
            }
            return diff;
        }
    }
}
