using System;
using System.Globalization;
using System.Text;

namespace Selmerel.Core
{
    /// <summary>
    /// Computes the primary key of the Double Metaphone phonetic code (at most four characters).
    /// '0' stands for "th", 'X' for "sh"/"ch", 'J' for a soft g or j, and a leading vowel gives 'A'.
    /// For example, "Catherine" and "Kathryn" both give "K0RN".
    /// </summary>
    public class DoubleMetaphone
    {
        private const int MaxCodeLength = 4;

        private const string Vowels = "AEIOUY";

        /// <summary>
        /// Returns the primary Double Metaphone key of str, or null when str holds nothing but
        /// white space.
        /// </summary>
        public string doubleMetaphone(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return null;
            }
            var value = str.Trim().ToUpper(CultureInfo.InvariantCulture);

            var slavoGermanic = IsSlavoGermanic(value);
            var code = new StringBuilder(MaxCodeLength + 2);
            var index = 0;

            // Silent first letter in GN, KN, PN, WR and PS.
            if (StringAt(value, 0, 2, "GN", "KN", "PN", "WR", "PS"))
            {
                index = 1;
            }
            // A leading X sounds like S, as in "Xavier".
            if (CharAt(value, 0) == 'X')
            {
                code.Append('S');
                index = 1;
            }

            while (code.Length < MaxCodeLength && index < value.Length)
            {
                switch (value[index])
                {
                    case 'A':
                    case 'E':
                    case 'I':
                    case 'O':
                    case 'U':
                    case 'Y':
                        // Only a vowel at the start is written, always as 'A'.
                        if (index == 0)
                        {
                            code.Append('A');
                        }
                        index++;
                        break;
                    case 'B':
                        code.Append('P');
                        index = CharAt(value, index + 1) == 'B' ? index + 2 : index + 1;
                        break;
                    case '\u00C7':
                        // C cedilla.
                        code.Append('S');
                        index++;
                        break;
                    case 'C':
                        index = HandleC(value, index, code);
                        break;
                    case 'D':
                        index = HandleD(value, index, code);
                        break;
                    case 'F':
                        code.Append('F');
                        index = CharAt(value, index + 1) == 'F' ? index + 2 : index + 1;
                        break;
                    case 'G':
                        index = HandleG(value, index, code, slavoGermanic);
                        break;
                    case 'H':
                        // H is written only between vowels or at the start before a vowel.
                        if ((index == 0 || IsVowel(CharAt(value, index - 1))) && IsVowel(CharAt(value, index + 1)))
                        {
                            code.Append('H');
                            index += 2;
                        }
                        else
                        {
                            index++;
                        }
                        break;
                    case 'J':
                        index = HandleJ(value, index, code, slavoGermanic);
                        break;
                    case 'K':
                        code.Append('K');
                        index = CharAt(value, index + 1) == 'K' ? index + 2 : index + 1;
                        break;
                    case 'L':
                        // The primary key keeps L in the Spanish "-illo", "-alle" forms as well.
                        code.Append('L');
                        index = CharAt(value, index + 1) == 'L' ? index + 2 : index + 1;
                        break;
                    case 'M':
                        code.Append('M');
                        // MM, and a silent B in "-umb" at the end or before "er", as in "dumb",
                        // "thumber".
                        index = CharAt(value, index + 1) == 'M'
                                || (StringAt(value, index - 1, 3, "UMB")
                                    && (index + 1 == value.Length - 1 || StringAt(value, index + 2, 2, "ER")))
                            ? index + 2
                            : index + 1;
                        break;
                    case 'N':
                        code.Append('N');
                        index = CharAt(value, index + 1) == 'N' ? index + 2 : index + 1;
                        break;
                    case '\u00D1':
                        // N tilde.
                        code.Append('N');
                        index++;
                        break;
                    case 'P':
                        if (CharAt(value, index + 1) == 'H')
                        {
                            code.Append('F');
                            index += 2;
                        }
                        else
                        {
                            code.Append('P');
                            index = StringAt(value, index + 1, 1, "P", "B") ? index + 2 : index + 1;
                        }
                        break;
                    case 'Q':
                        code.Append('K');
                        index = CharAt(value, index + 1) == 'Q' ? index + 2 : index + 1;
                        break;
                    case 'R':
                        // A final R after "ie" is silent in French names such as "Rogier", but
                        // not after "me"/"ma" ("Meier", "Maier").
                        if (!(index == value.Length - 1 && !slavoGermanic
                              && StringAt(value, index - 2, 2, "IE")
                              && !StringAt(value, index - 4, 2, "ME", "MA")))
                        {
                            code.Append('R');
                        }
                        index = CharAt(value, index + 1) == 'R' ? index + 2 : index + 1;
                        break;
                    case 'S':
                        index = HandleS(value, index, code, slavoGermanic);
                        break;
                    case 'T':
                        index = HandleT(value, index, code);
                        break;
                    case 'V':
                        code.Append('F');
                        index = CharAt(value, index + 1) == 'V' ? index + 2 : index + 1;
                        break;
                    case 'W':
                        index = HandleW(value, index, code);
                        break;
                    case 'X':
                        // A final X is silent in French endings such as "-eaux", "-oux".
                        if (!(index == value.Length - 1
                              && (StringAt(value, index - 3, 3, "IAU", "EAU") || StringAt(value, index - 2, 2, "AU", "OU"))))
                        {
                            code.Append("KS");
                        }
                        index = StringAt(value, index + 1, 1, "C", "X") ? index + 2 : index + 1;
                        break;
                    case 'Z':
                        index = HandleZ(value, index, code);
                        break;
                    default:
                        index++;
                        break;
                }
            }

            return code.Length > MaxCodeLength ? code.ToString(0, MaxCodeLength) : code.ToString();
        }

        private static int HandleC(string value, int index, StringBuilder code)
        {
            // Germanic "ach", as in "Bacher", "Macher", but not "-achi", "-ache".
            if (index > 1 && !IsVowel(CharAt(value, index - 2)) && StringAt(value, index - 1, 3, "ACH")
                && CharAt(value, index + 2) != 'I'
                && (CharAt(value, index + 2) != 'E' || StringAt(value, index - 2, 6, "BACHER", "MACHER")))
            {
                code.Append('K');
                return index + 2;
            }
            if (index == 0 && StringAt(value, index, 6, "CAESAR"))
            {
                code.Append('S');
                return index + 2;
            }
            // Italian "chianti".
            if (StringAt(value, index, 4, "CHIA"))
            {
                code.Append('K');
                return index + 2;
            }
            if (StringAt(value, index, 2, "CH"))
            {
                return HandleCH(value, index, code);
            }
            // Polish "cz", but not in "-wicz".
            if (StringAt(value, index, 2, "CZ") && !StringAt(value, index - 2, 4, "WICZ"))
            {
                code.Append('S');
                return index + 2;
            }
            // Italian "focaccia".
            if (StringAt(value, index + 1, 3, "CIA"))
            {
                code.Append('X');
                return index + 3;
            }
            // Double C, but not in "McClellan".
            if (StringAt(value, index, 2, "CC") && !(index == 1 && CharAt(value, 0) == 'M'))
            {
                if (StringAt(value, index + 2, 1, "I", "E", "H") && !StringAt(value, index + 2, 2, "HU"))
                {
                    // "accident", "succeed", but "bacci", "bertucci".
                    if ((index == 1 && CharAt(value, index - 1) == 'A') || StringAt(value, index - 1, 5, "UCCEE", "UCCES"))
                    {
                        code.Append("KS");
                    }
                    else
                    {
                        code.Append('X');
                    }
                    return index + 3;
                }
                // Pierce's rule.
                code.Append('K');
                return index + 2;
            }
            if (StringAt(value, index, 2, "CK", "CG", "CQ"))
            {
                code.Append('K');
                return index + 2;
            }
            if (StringAt(value, index, 2, "CI", "CE", "CY"))
            {
                code.Append('S');
                return index + 2;
            }

            code.Append('K');
            // "Mac Caffrey", "Mac Gregor".
            if (StringAt(value, index + 1, 2, " C", " Q", " G"))
            {
                return index + 3;
            }
            if (StringAt(value, index + 1, 1, "C", "K", "Q") && !StringAt(value, index + 1, 2, "CE", "CI"))
            {
                return index + 2;
            }
            return index + 1;
        }

        private static int HandleCH(string value, int index, StringBuilder code)
        {
            // "Michael".
            if (index > 0 && StringAt(value, index, 4, "CHAE"))
            {
                code.Append('K');
                return index + 2;
            }
            // Greek roots at the start, such as "chemistry", "chorus", but not "chore".
            if (index == 0
                && (StringAt(value, index + 1, 5, "HARAC", "HARIS") || StringAt(value, index + 1, 3, "HOR", "HYM", "HIA", "HEM"))
                && !StringAt(value, 0, 5, "CHORE"))
            {
                code.Append('K');
                return index + 2;
            }
            // Germanic, Greek, or otherwise "ch" sounding as K: "Van Ch-", "Schr-", "orchestra",
            // "architect", "orchid", "-cht", "-chs", and "ch" before a consonant or a space.
            if (StringAt(value, 0, 4, "VAN ", "VON ") || StringAt(value, 0, 3, "SCH")
                || StringAt(value, index - 2, 6, "ORCHES", "ARCHIT", "ORCHID")
                || StringAt(value, index + 2, 1, "T", "S")
                || ((StringAt(value, index - 1, 1, "A", "O", "U", "E") || index == 0)
                    && StringAt(value, index + 2, 1, "L", "R", "N", "M", "B", "H", "F", "V", "W", " ")))
            {
                code.Append('K');
            }
            else if (index > 0 && StringAt(value, 0, 2, "MC"))
            {
                // "McHugh".
                code.Append('K');
            }
            else
            {
                code.Append('X');
            }
            return index + 2;
        }

        private static int HandleD(string value, int index, StringBuilder code)
        {
            if (StringAt(value, index, 2, "DG"))
            {
                // "edge".
                if (StringAt(value, index + 2, 1, "I", "E", "Y"))
                {
                    code.Append('J');
                    return index + 3;
                }
                // "Edgar".
                code.Append("TK");
                return index + 2;
            }
            code.Append('T');
            return StringAt(value, index, 2, "DT", "DD") ? index + 2 : index + 1;
        }

        private static int HandleG(string value, int index, StringBuilder code, bool slavoGermanic)
        {
            var next = CharAt(value, index + 1);
            if (next == 'H')
            {
                return HandleGH(value, index, code);
            }
            if (next == 'N')
            {
                // "Agnes", "Cagney" keep the G in the primary key; "gn" elsewhere is N.
                if (index == 1 && IsVowel(CharAt(value, 0)) && !slavoGermanic)
                {
                    code.Append("KN");
                }
                else if (!StringAt(value, index + 2, 2, "EY") && !slavoGermanic)
                {
                    code.Append('N');
                }
                else
                {
                    code.Append("KN");
                }
                return index + 2;
            }
            // "Tagliaro".
            if (StringAt(value, index + 1, 2, "LI") && !slavoGermanic)
            {
                code.Append("KL");
                return index + 2;
            }
            // Hard G at the start before -ges-, -gep-, -gel-, -gie-, and so on.
            if (index == 0
                && (CharAt(value, index + 1) == 'Y'
                    || StringAt(value, index + 1, 2, "ES", "EP", "EB", "EL", "EY", "IB", "IL", "IN", "IE", "EI", "ER")))
            {
                code.Append('K');
                return index + 2;
            }
            // "-ger-", "-gy-", but not "danger", "ranger", "manger", "-egy-", "-igy-", "-rgy-", "-ogy-".
            if ((StringAt(value, index + 1, 2, "ER") || CharAt(value, index + 1) == 'Y')
                && !StringAt(value, 0, 6, "DANGER", "RANGER", "MANGER")
                && !StringAt(value, index - 1, 1, "E", "I")
                && !StringAt(value, index - 1, 3, "RGY", "OGY"))
            {
                code.Append('K');
                return index + 2;
            }
            // Italian "biaggi", and soft G before e, i, y.
            if (StringAt(value, index + 1, 1, "E", "I", "Y") || StringAt(value, index - 1, 4, "AGGI", "OGGI"))
            {
                // Germanic names keep a hard G.
                if (StringAt(value, 0, 4, "VAN ", "VON ") || StringAt(value, 0, 3, "SCH") || StringAt(value, index + 1, 2, "ET"))
                {
                    code.Append('K');
                }
                else
                {
                    code.Append('J');
                }
                return index + 2;
            }

            code.Append('K');
            return next == 'G' ? index + 2 : index + 1;
        }

        private static int HandleGH(string value, int index, StringBuilder code)
        {
            // After a consonant GH is a hard G.
            if (index > 0 && !IsVowel(CharAt(value, index - 1)))
            {
                code.Append('K');
                return index + 2;
            }
            // At the start: "ghislane", "ghiradelli" sound J, "ghost" sounds K.
            if (index == 0)
            {
                code.Append(CharAt(value, index + 2) == 'I' ? 'J' : 'K');
                return index + 2;
            }
            // Parker's rule: silent in "hugh", "bough", "broughton".
            if ((index > 1 && StringAt(value, index - 2, 1, "B", "H", "D"))
                || (index > 2 && StringAt(value, index - 3, 1, "B", "H", "D"))
                || (index > 3 && StringAt(value, index - 4, 1, "B", "H")))
            {
                return index + 2;
            }
            // "laugh", "McLaughlin", "cough", "gough", "rough", "tough" sound F.
            if (index > 2 && CharAt(value, index - 1) == 'U' && StringAt(value, index - 3, 1, "C", "G", "L", "R", "T"))
            {
                code.Append('F');
            }
            else if (index > 0 && CharAt(value, index - 1) != 'I')
            {
                code.Append('K');
            }
            return index + 2;
        }

        private static int HandleJ(string value, int index, StringBuilder code, bool slavoGermanic)
        {
            // Spanish "Jose", "San Jacinto".
            if (StringAt(value, index, 4, "JOSE") || StringAt(value, 0, 4, "SAN "))
            {
                if ((index == 0 && CharAt(value, index + 4) == ' ') || StringAt(value, 0, 4, "SAN "))
                {
                    code.Append('H');
                }
                else
                {
                    code.Append('J');
                }
                return index + 1;
            }

            if (index == 0 || index == value.Length - 1)
            {
                code.Append('J');
            }
            else if (IsVowel(CharAt(value, index - 1)) && !slavoGermanic
                     && (CharAt(value, index + 1) == 'A' || CharAt(value, index + 1) == 'O'))
            {
                // Spanish pronunciation of "bajador".
                code.Append('J');
            }
            else if (!StringAt(value, index + 1, 1, "L", "T", "K", "S", "N", "M", "B", "Z")
                     && !StringAt(value, index - 1, 1, "S", "K", "L"))
            {
                code.Append('J');
            }
            return CharAt(value, index + 1) == 'J' ? index + 2 : index + 1;
        }

        private static int HandleS(string value, int index, StringBuilder code, bool slavoGermanic)
        {
            // Silent in "island", "isle", "carlisle", "carlysle".
            if (StringAt(value, index - 1, 3, "ISL", "YSL"))
            {
                return index + 1;
            }
            // "sugar-".
            if (index == 0 && StringAt(value, index, 5, "SUGAR"))
            {
                code.Append('X');
                return index + 1;
            }
            if (StringAt(value, index, 2, "SH"))
            {
                // Germanic "-sheim", "-shoek", "-sholm", "-sholz".
                code.Append(StringAt(value, index + 1, 4, "HEIM", "HOEK", "HOLM", "HOLZ") ? 'S' : 'X');
                return index + 2;
            }
            // Italian and Armenian "-sio-", "-sia-", "-sian".
            if (StringAt(value, index, 3, "SIO", "SIA") || StringAt(value, index, 4, "SIAN"))
            {
                code.Append('S');
                return index + 3;
            }
            // German and anglicized "Smith", "Schmidt", "Snider", "Schneider", and "sz".
            if ((index == 0 && StringAt(value, index + 1, 1, "M", "N", "L", "W")) || StringAt(value, index + 1, 1, "Z"))
            {
                code.Append('S');
                return StringAt(value, index + 1, 1, "Z") ? index + 2 : index + 1;
            }
            if (StringAt(value, index, 2, "SC"))
            {
                return HandleSC(value, index, code);
            }

            // French "resnais", "artois" end silent.
            if (!(index == value.Length - 1 && StringAt(value, index - 2, 2, "AI", "OI")))
            {
                code.Append('S');
            }
            return StringAt(value, index + 1, 1, "S", "Z") ? index + 2 : index + 1;
        }

        private static int HandleSC(string value, int index, StringBuilder code)
        {
            if (CharAt(value, index + 2) == 'H')
            {
                // Dutch "school", "schooner", and "schermerhorn", "schenker".
                if (StringAt(value, index + 3, 2, "OO", "ER", "EN", "UY", "ED", "EM"))
                {
                    code.Append(StringAt(value, index + 3, 2, "ER", "EN") ? "X" : "SK");
                }
                else
                {
                    // "Schlesinger", "Schmidt", "Schneider" sound X.
                    code.Append('X');
                }
                return index + 3;
            }
            if (StringAt(value, index + 2, 1, "I", "E", "Y"))
            {
                code.Append('S');
            }
            else
            {
                code.Append("SK");
            }
            return index + 3;
        }

        private static int HandleT(string value, int index, StringBuilder code)
        {
            if (StringAt(value, index, 4, "TION") || StringAt(value, index, 3, "TIA", "TCH"))
            {
                code.Append('X');
                return index + 3;
            }
            if (StringAt(value, index, 2, "TH") || StringAt(value, index, 3, "TTH"))
            {
                // "Thomas", "Thames", and Germanic names keep a plain T.
                if (StringAt(value, index + 2, 2, "OM", "AM") || StringAt(value, 0, 4, "VAN ", "VON ") || StringAt(value, 0, 3, "SCH"))
                {
                    code.Append('T');
                }
                else
                {
                    code.Append('0');
                }
                return index + 2;
            }
            code.Append('T');
            return StringAt(value, index + 1, 1, "T", "D") ? index + 2 : index + 1;
        }

        private static int HandleW(string value, int index, StringBuilder code)
        {
            // "wr-" as in "wright".
            if (StringAt(value, index, 2, "WR"))
            {
                code.Append('R');
                return index + 2;
            }
            // "Wasserman", "Womo", "Whyte" start with a vowel sound.
            if (index == 0 && (IsVowel(CharAt(value, index + 1)) || StringAt(value, index, 2, "WH")))
            {
                code.Append('A');
            }
            // Polish "-wicz", "-witz" ("Filipowicz").
            if (!(index == value.Length - 1 && IsVowel(CharAt(value, index - 1)))
                && !StringAt(value, index - 1, 5, "EWSKI", "EWSKY", "OWSKI", "OWSKY")
                && !StringAt(value, 0, 3, "SCH")
                && StringAt(value, index, 4, "WICZ", "WITZ"))
            {
                code.Append("TS");
                return index + 4;
            }
            // Otherwise W is silent in the primary key.
            return index + 1;
        }

        private static int HandleZ(string value, int index, StringBuilder code)
        {
            // Chinese "Zhao".
            if (CharAt(value, index + 1) == 'H')
            {
                code.Append('J');
                return index + 2;
            }
            code.Append('S');
            return CharAt(value, index + 1) == 'Z' ? index + 2 : index + 1;
        }

        /// <summary>
        /// Names with W, K, CZ or WITZ are treated as Slavic or Germanic.
        /// </summary>
        private static bool IsSlavoGermanic(string value)
        {
            return value.IndexOf('W') > -1 || value.IndexOf('K') > -1
                   || value.IndexOf("CZ", StringComparison.Ordinal) > -1
                   || value.IndexOf("WITZ", StringComparison.Ordinal) > -1;
        }

        private static bool IsVowel(char ch)
        {
            return ch != '\0' && Vowels.IndexOf(ch) != -1;
        }

        /// <summary>
        /// The character at index; the string reads as if followed by spaces, so a word's end
        /// matches " " as in the "VAN " or "JOSE " rules. Before the start it gives '\0'.
        /// </summary>
        private static char CharAt(string value, int index)
        {
            return index < 0 ? '\0' : index >= value.Length ? ' ' : value[index];
        }

        /// <summary>
        /// True when the length characters from start equal one of the criteria, reading past the
        /// end as spaces (see CharAt). A range that starts before the string never matches.
        /// </summary>
        private static bool StringAt(string value, int start, int length, params string[] criteria)
        {
            if (start < 0)
            {
                return false;
            }
            foreach (var criterion in criteria)
            {
                var equal = criterion.Length == length;
                for (var i = 0; equal && i < length; i++)
                {
                    equal = CharAt(value, start + i) == criterion[i];
                }
                if (equal)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
