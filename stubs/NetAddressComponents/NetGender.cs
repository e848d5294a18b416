// Stand-in for the commercial NetGender name component (no registry serves it), written from what
// 021's NameComponents calls. It splits one or two names ("Dr. John A. Smith Jr.", "Smith, John",
// "John & Jane Doe") into prefix, first, middle, last and suffix from the input alone, and guesses a
// gender ("M", "F", else "U") from a short list of first names or from the prefix. No reference
// or gender file is read, no licence is checked (the key and path settings are only kept), and no
// nicknames, quality grades or company detection are given; Gender_Confidence is kept but not
// needed (the list holds only names of one gender). Return_Code is blank when a name was
// found and "E01" (which NameComponents reports as a name parse component error) otherwise.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NetGender
{
    public class NetGender
    {
        const string ParseFailedCode = "E01";

        static readonly HashSet<string> Prefixes = new(StringComparer.OrdinalIgnoreCase)
        { "Mr", "Mrs", "Ms", "Miss", "Mx", "Dr", "Prof", "Rev", "Fr", "Sir", "Hon", "Capt", "Col", "Gen", "Lt", "Sgt" };

        static readonly HashSet<string> Suffixes = new(StringComparer.OrdinalIgnoreCase)
        { "Jr", "Sr", "II", "III", "IV", "V", "MD", "PhD", "Esq", "DDS", "CPA", "RN" };

        static readonly HashSet<string> LastNameParticles = new(StringComparer.OrdinalIgnoreCase)
        { "van", "von", "de", "del", "della", "der", "den", "di", "da", "du", "la", "le", "st", "mac" };

        static readonly HashSet<string> MalePrefixes = new(StringComparer.OrdinalIgnoreCase) { "Mr", "Sir", "Fr" };

        static readonly HashSet<string> FemalePrefixes = new(StringComparer.OrdinalIgnoreCase) { "Mrs", "Ms", "Miss" };

        static readonly HashSet<string> MaleNames = new(StringComparer.OrdinalIgnoreCase)
        {
            "James", "John", "Robert", "Michael", "William", "David", "Richard", "Joseph", "Thomas", "Charles",
            "Christopher", "Daniel", "Matthew", "Anthony", "Mark", "Donald", "Steven", "Paul", "Andrew", "Joshua",
            "Kenneth", "Kevin", "Brian", "George", "Edward", "Ronald", "Timothy", "Jason", "Jeffrey", "Ryan",
            "Bob", "Bill", "Jim", "Mike", "Tom", "Dave", "Joe", "Steve", "Peter", "Frank",
        };

        static readonly HashSet<string> FemaleNames = new(StringComparer.OrdinalIgnoreCase)
        {
            "Mary", "Patricia", "Jennifer", "Linda", "Elizabeth", "Barbara", "Susan", "Jessica", "Sarah", "Karen",
            "Nancy", "Lisa", "Betty", "Margaret", "Sandra", "Ashley", "Kimberly", "Emily", "Donna", "Michelle",
            "Dorothy", "Carol", "Amanda", "Melissa", "Deborah", "Stephanie", "Rebecca", "Laura", "Sharon", "Cynthia",
            "Jane", "Anna", "Julia", "Maria", "Helen", "Alice", "Kate", "Sue", "Liz", "Ann",
        };

        public string Reference_File_Path { get; set; }
        public string Gender_File_Path { get; set; }
        public string Static_Key_Name { get; set; }
        public string Static_Key { get; set; }

        public string Capitalization { get; set; } = "Mixed";
        public short Gender_Confidence { get; set; }
        public bool Company_Check { get; set; }
        public bool Name_Variant_Check { get; set; }

        /// <summary>
        /// A style starting with "L" reads last name first, one starting with "F" first name first;
        /// "VARIABLE" (and any other) reads last name first when the name holds a comma, else in the
        /// order of Variable_Default.
        /// </summary>
        public string Name_Style { get; set; }
        public string Variable_Default { get; set; }
        public string Variable_Default2 { get; set; }
        public string Name_In { get; set; }

        public string Return_Code { get; private set; } = "";
        public string Prefix { get; private set; } = "";
        public string First { get; private set; } = "";
        public string Middle { get; private set; } = "";
        public string Last { get; private set; } = "";
        public string Suffix { get; private set; } = "";
        public string Gender { get; private set; } = "";
        public string Name_Out { get; private set; } = "";
        public string Name_Quality { get; private set; } = "";
        public string Name_Variants { get; private set; } = "";
        public string Prefix2 { get; private set; } = "";
        public string First2 { get; private set; } = "";
        public string Middle2 { get; private set; } = "";
        public string Last2 { get; private set; } = "";
        public string Suffix2 { get; private set; } = "";
        public string Gender2 { get; private set; } = "";
        public string Name2_Out { get; private set; } = "";
        public string Name2_Quality { get; private set; } = "";
        public string Name2_Variants { get; private set; } = "";

        sealed class Person
        {
            public string Prefix = "", First = "", Middle = "", Last = "", Suffix = "";
        }

        public void Parse()
        {
            ClearResults();

            string text = Name_In ?? "";
            string[] names = text.Split(new[] { " & ", " and ", " AND ", " And " }, 2, StringSplitOptions.None);
            bool lastFirst = IsLastFirst(names[0]);

            var one = ParseOne(names[0], lastFirst);
            var two = names.Length > 1 ? ParseOne(names[1], lastFirst && names[1].Contains(',')) : null;

            if (one.First.Length == 0 && one.Last.Length == 0)
            {
                Return_Code = ParseFailedCode;
                return;
            }

            // "John & Jane Doe": a name without its own last name shares the other's.
            if (two != null)
            {
                if (one.Last.Length == 0) one.Last = two.Last;
                if (two.Last.Length == 0) two.Last = one.Last;
            }

            Prefix = Case(one.Prefix); First = Case(one.First); Middle = Case(one.Middle);
            Last = Case(one.Last); Suffix = Case(one.Suffix);
            Gender = GuessGender(one);
            Name_Out = Join(Prefix, First, Middle, Last, Suffix);

            if (two != null)
            {
                Prefix2 = Case(two.Prefix); First2 = Case(two.First); Middle2 = Case(two.Middle);
                Last2 = Case(two.Last); Suffix2 = Case(two.Suffix);
                Gender2 = GuessGender(two);
                Name2_Out = Join(Prefix2, First2, Middle2, Last2, Suffix2);
            }
        }

        bool IsLastFirst(string name)
        {
            string style = (Name_Style ?? "").ToUpperInvariant();
            if (style.StartsWith("L")) return true;
            if (style.StartsWith("F")) return false;
            if (name.Contains(',')) return true;
            return (Variable_Default ?? "").StartsWith("L", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Prefixes are taken from the front and suffixes from the back; in last-first order the
        /// last name is the text before the comma (or the first word), otherwise the last word
        /// (with particles such as "van" or "de" before it).
        /// </summary>
        static Person ParseOne(string name, bool lastFirst)
        {
            var p = new Person();
            List<string> words;
            List<string> lastWords = new();

            if (lastFirst)
            {
                int comma = name.IndexOf(',');
                string lastPart = comma >= 0 ? name.Substring(0, comma) : name;
                string rest = comma >= 0 ? name.Substring(comma + 1) : "";
                lastWords = Words(lastPart);
                words = Words(rest);
                if (comma < 0 && lastWords.Count > 0)
                {
                    words = lastWords.Skip(1).ToList();
                    lastWords = lastWords.Take(1).ToList();
                }
                p.Suffix = TakeSuffixes(lastWords);
                string suffix = TakeSuffixes(words);
                p.Suffix = Join(p.Suffix, suffix);
                p.Prefix = TakePrefixes(words);
            }
            else
            {
                words = Words(name);
                p.Prefix = TakePrefixes(words);
                p.Suffix = TakeSuffixes(words);
                if (words.Count > 1)
                {
                    int start = words.Count - 1;
                    while (start > 1 && LastNameParticles.Contains(words[start - 1])) start--;
                    lastWords = words.Skip(start).ToList();
                    words = words.Take(start).ToList();
                }
            }

            p.Last = string.Join(" ", lastWords);
            if (words.Count > 0)
            {
                p.First = words[0];
                p.Middle = string.Join(" ", words.Skip(1));
            }
            return p;
        }

        static string TakePrefixes(List<string> words)
        {
            var taken = new List<string>();
            while (words.Count > 1 && Prefixes.Contains(words[0]))
            {
                taken.Add(words[0]);
                words.RemoveAt(0);
            }
            return string.Join(" ", taken);
        }

        static string TakeSuffixes(List<string> words)
        {
            var taken = new List<string>();
            while (words.Count > 1 && Suffixes.Contains(words[^1]))
            {
                taken.Insert(0, words[^1]);
                words.RemoveAt(words.Count - 1);
            }
            return string.Join(" ", taken);
        }

        static List<string> Words(string text)
        {
            return text.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => w.TrimEnd('.'))
                .Where(w => w.Length > 0)
                .ToList();
        }

        static string GuessGender(Person p)
        {
            if (MaleNames.Contains(p.First)) return "M";
            if (FemaleNames.Contains(p.First)) return "F";
            string prefix = p.Prefix.Split(' ')[0];
            if (MalePrefixes.Contains(prefix)) return "M";
            if (FemalePrefixes.Contains(prefix)) return "F";
            return "U";
        }

        string Case(string text)
        {
            switch ((Capitalization ?? "").ToUpperInvariant())
            {
                case "UPPER": return text.ToUpperInvariant();
                case "LOWER": return text.ToLowerInvariant();
                case "NONE": return text;
            }

            // Mixed: "SMITH" and "smith" become "Smith", "McDonald" stays; suffixes take their
            // usual spelling ("III", "PhD", "Jr").
            return string.Join(" ", text.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(w => Suffixes.TryGetValue(w, out var suffix) ? suffix
                    : w.Any(char.IsUpper) && w.Any(char.IsLower) ? w
                    : char.ToUpperInvariant(w[0]) + w.Substring(1).ToLowerInvariant()));
        }

        static string Join(params string[] parts)
        {
            return string.Join(" ", parts.Where(p => !string.IsNullOrEmpty(p)));
        }

        void ClearResults()
        {
            Return_Code = Prefix = First = Middle = Last = Suffix = Gender = Name_Out = Name_Quality = Name_Variants = "";
            Prefix2 = First2 = Middle2 = Last2 = Suffix2 = Gender2 = Name2_Out = Name2_Quality = Name2_Variants = "";
        }

        /// <summary>
        /// Resets the input name and the results; the settings stay.
        /// </summary>
        public void Clear()
        {
            Name_In = null;
            ClearResults();
        }
    }
}
