using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Computes the Refined Soundex code of a string: the first letter, followed by one digit for
    /// every letter (the first included), with adjacent equal digits written once. The code is
    /// not truncated, e.g. "Robert" and "Rupert" both give "R901096".
    /// </summary>
    public class RefinedSoundex
    {
        /// <summary>
        /// The table is indexed by character code below 128. Only upper-case letters are set;
        /// vowels, h, w and y map to '0', which is written like any other digit.
        /// </summary>
        static RefinedSoundex()
        {
            Rs = new char[128];
            Rs.SetAll('\0');
            Rs['A'] = Rs['E'] = Rs['H'] = Rs['I'] = Rs['O'] = Rs['U'] = Rs['W'] = Rs['Y'] = '0';
            Rs['B'] = Rs['P'] = '1';
            Rs['F'] = Rs['V'] = '2';
            Rs['C'] = Rs['K'] = Rs['S'] = '3';
            Rs['G'] = Rs['J'] = '4';
            Rs['Q'] = Rs['X'] = Rs['Z'] = '5';
            Rs['D'] = Rs['T'] = '6';
            Rs['L'] = '7';
            Rs['M'] = Rs['N'] = '8';
            Rs['R'] = '9';
        }

        private static readonly char[] Rs;

        public string soundex(string str)
        {
            if (str is null)
            {
                return null;
            }
            // Keeps only letters, upper-cased.
            str = SoundexUtils.clean(str);
            if (str.Length == 0)
            {
                return str;
            }

            var code = new char[str.Length + 1];
            var idx = 0;
            // 1. Keep the first letter.
            code[idx++] = str[0];
            var last = '\0';
            for (var i = 0; i < str.Length; i++)
            {
                var c = str[i];
                // Letters outside A-Z have no digit and are skipped.
                if (c >= Rs.Length || Rs[c] == '\0')
                {
                    continue;
                }
                // 2. Map each letter to its digit, and 3. write a digit only when it differs from
                // the previous one.
                if (Rs[c] != last)
                {
                    code[idx++] = Rs[c];
                    last = Rs[c];
                }
            }

            return new string(code, 0, idx);
        }
    }
}
