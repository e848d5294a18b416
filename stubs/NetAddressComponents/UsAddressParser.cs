// Stand-in for the commercial address, ZIP code and name components (NetAddress, NetZipCode,
// NetGender), which no registry serves: the plain US address splitter that the NetAddress and
// NetZipCode stand-ins share. It works from its inputs alone (no reference file, no postal
// database): "123 N Main St Apt 4" and "Springfield, IL 62704-1234" are split into their parts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace NetAddressComponents
{
    /// <summary>
    /// The parts of one US address, as the splitter found them (empty strings where absent).
    /// </summary>
    internal sealed class UsAddressParts
    {
        /// <summary>
        /// Return code of a parse that found no street, box or rural route; blank means success.
        /// </summary>
        internal const string ParseFailedCode = "E01";

        public string ReturnCode = "";
        public string LeadingData = "";
        public string TrailingData = "";
        public string StreetNumber = "";
        public string StreetPreDir = "";
        public string StreetName = "";
        public string StreetSuffix = "";
        public string StreetPostDir = "";
        public string SuiteType = "";
        public string SuiteNumber = "";
        public string BoxType = "";
        public string BoxTypeNumber = "";
        public string BoxNumber = "";
        public string Box = "";
        public string City = "";
        public string State = "";
        public string StateFips = "";
        public string Zip = "";
        public string Zip4 = "";
        public string Country = "";
        public string AddressType = "";

        public string Street => Join(StreetNumber, StreetPreDir, StreetName, StreetSuffix, StreetPostDir);

        public string Suite => SuiteType == "#" ? "#" + SuiteNumber : Join(SuiteType, SuiteNumber);

        /// <summary>
        /// The delivery line: street (or box) and suite.
        /// </summary>
        public string AddressOut => Join(Street.Length > 0 ? Street : Box, Suite);

        /// <summary>
        /// "City, ST 12345-6789", leaving out what is blank.
        /// </summary>
        public string CityStateZip
        {
            get
            {
                string zip = Zip.Length > 0 && Zip4.Length > 0 ? Zip + "-" + Zip4 : Zip;
                string stateZip = Join(State, zip);
                if (City.Length == 0) return stateZip;
                return stateZip.Length == 0 ? City : City + ", " + stateZip;
            }
        }

        internal static string Join(params string[] parts)
        {
            return string.Join(" ", parts.Where(p => !string.IsNullOrEmpty(p)));
        }
    }

    /// <summary>
    /// Splits US address lines. Capitalization is "Mixed" (title case; directions and state in
    /// capitals), "Upper", "Lower" or "None" (as typed).
    /// </summary>
    internal static class UsAddressParser
    {
        static readonly Dictionary<string, string> StateFips = new(StringComparer.OrdinalIgnoreCase)
        {
            ["AL"] = "01", ["AK"] = "02", ["AZ"] = "04", ["AR"] = "05", ["CA"] = "06", ["CO"] = "08",
            ["CT"] = "09", ["DE"] = "10", ["DC"] = "11", ["FL"] = "12", ["GA"] = "13", ["HI"] = "15",
            ["ID"] = "16", ["IL"] = "17", ["IN"] = "18", ["IA"] = "19", ["KS"] = "20", ["KY"] = "21",
            ["LA"] = "22", ["ME"] = "23", ["MD"] = "24", ["MA"] = "25", ["MI"] = "26", ["MN"] = "27",
            ["MS"] = "28", ["MO"] = "29", ["MT"] = "30", ["NE"] = "31", ["NV"] = "32", ["NH"] = "33",
            ["NJ"] = "34", ["NM"] = "35", ["NY"] = "36", ["NC"] = "37", ["ND"] = "38", ["OH"] = "39",
            ["OK"] = "40", ["OR"] = "41", ["PA"] = "42", ["RI"] = "44", ["SC"] = "45", ["SD"] = "46",
            ["TN"] = "47", ["TX"] = "48", ["UT"] = "49", ["VT"] = "50", ["VA"] = "51", ["WA"] = "53",
            ["WV"] = "54", ["WI"] = "55", ["WY"] = "56", ["AS"] = "60", ["GU"] = "66", ["MP"] = "69",
            ["PR"] = "72", ["VI"] = "78",
        };

        static readonly Dictionary<string, string> Directions = new(StringComparer.OrdinalIgnoreCase)
        {
            ["N"] = "N", ["S"] = "S", ["E"] = "E", ["W"] = "W", ["NE"] = "NE", ["NW"] = "NW", ["SE"] = "SE", ["SW"] = "SW",
            ["North"] = "N", ["South"] = "S", ["East"] = "E", ["West"] = "W",
            ["Northeast"] = "NE", ["Northwest"] = "NW", ["Southeast"] = "SE", ["Southwest"] = "SW",
        };

        static readonly Dictionary<string, string> Suffixes = new(StringComparer.OrdinalIgnoreCase)
        {
            ["St"] = "St", ["Street"] = "St", ["Ave"] = "Ave", ["Av"] = "Ave", ["Avenue"] = "Ave",
            ["Blvd"] = "Blvd", ["Boulevard"] = "Blvd", ["Rd"] = "Rd", ["Road"] = "Rd", ["Dr"] = "Dr",
            ["Drive"] = "Dr", ["Ln"] = "Ln", ["Lane"] = "Ln", ["Ct"] = "Ct", ["Court"] = "Ct",
            ["Pl"] = "Pl", ["Place"] = "Pl", ["Way"] = "Way", ["Ter"] = "Ter", ["Terrace"] = "Ter",
            ["Cir"] = "Cir", ["Circle"] = "Cir", ["Pkwy"] = "Pkwy", ["Parkway"] = "Pkwy",
            ["Hwy"] = "Hwy", ["Highway"] = "Hwy", ["Sq"] = "Sq", ["Square"] = "Sq", ["Trl"] = "Trl",
            ["Trail"] = "Trl", ["Loop"] = "Loop", ["Pike"] = "Pike", ["Aly"] = "Aly", ["Alley"] = "Aly",
            ["Expy"] = "Expy", ["Expressway"] = "Expy", ["Fwy"] = "Fwy", ["Freeway"] = "Fwy",
            ["Plz"] = "Plz", ["Plaza"] = "Plz", ["Row"] = "Row", ["Run"] = "Run", ["Walk"] = "Walk",
        };

        static readonly Dictionary<string, string> SuiteTypes = new(StringComparer.OrdinalIgnoreCase)
        {
            ["Apt"] = "Apt", ["Apartment"] = "Apt", ["Ste"] = "Ste", ["Suite"] = "Ste", ["Unit"] = "Unit",
            ["Fl"] = "Fl", ["Floor"] = "Fl", ["Rm"] = "Rm", ["Room"] = "Rm", ["Bldg"] = "Bldg",
            ["Building"] = "Bldg", ["Dept"] = "Dept", ["Lot"] = "Lot", ["Spc"] = "Spc", ["Space"] = "Spc",
            ["Trlr"] = "Trlr", ["Ofc"] = "Ofc", ["Office"] = "Ofc", ["#"] = "#",
        };

        static readonly Regex CszPattern = new(
            @"^\s*(?:(?<city>.*?)[\s,]+)?(?<state>[A-Za-z]{2})\.?(?:[\s,]+(?<zip>\d{5})(?:-?(?<zip4>\d{4}))?)?\s*$",
            RegexOptions.Compiled);

        static readonly Regex ZipOnlyPattern = new(
            @"^\s*(?:(?<city>.*?)[\s,]+)?(?<zip>\d{5})(?:-?(?<zip4>\d{4}))?\s*$", RegexOptions.Compiled);

        /// <summary>
        /// Splits the address. With <paramref name="combined"/>, <paramref name="address"/> carries
        /// the city, state and ZIP at its end and <paramref name="cityStateZip"/> is not read.
        /// </summary>
        public static UsAddressParts Parse(string address, string cityStateZip, bool combined, string capitalization)
        {
            var parts = new UsAddressParts();
            string line = address ?? "";

            if (combined)
            {
                SplitCombined(line, parts, out line);
            }
            else if (!string.IsNullOrWhiteSpace(cityStateZip))
            {
                ParseCityStateZip(cityStateZip, parts);
            }

            ParseLine(Tokens(line), parts);
            ApplyCase(parts, capitalization);
            return parts;
        }

        /// <summary>
        /// Splits "city, ST zip" (any of the three may be missing; a state needs a known code).
        /// </summary>
        static void ParseCityStateZip(string text, UsAddressParts parts)
        {
            var m = CszPattern.Match(text);
            if (m.Success && StateFips.ContainsKey(m.Groups["state"].Value))
            {
                SetCityStateZip(parts, m.Groups["city"].Value, m.Groups["state"].Value, m.Groups["zip"].Value, m.Groups["zip4"].Value);
                return;
            }

            m = ZipOnlyPattern.Match(text);
            if (m.Success)
            {
                SetCityStateZip(parts, m.Groups["city"].Value, "", m.Groups["zip"].Value, m.Groups["zip4"].Value);
                return;
            }

            SetCityStateZip(parts, text, "", "", "");
        }

        static void SetCityStateZip(UsAddressParts parts, string city, string state, string zip, string zip4)
        {
            parts.City = string.Join(" ", Tokens(city));
            parts.State = state.ToUpperInvariant();
            parts.Zip = zip;
            parts.Zip4 = zip4;
            if (StateFips.TryGetValue(parts.State, out var fips))
            {
                parts.StateFips = fips;
                parts.Country = "US";
            }
        }

        /// <summary>
        /// Takes the city, state and ZIP off the end of a one-line address and leaves the delivery
        /// line in <paramref name="line"/>. The tail is recognized by a ZIP code, or by a known
        /// state after a comma; the city is the text after the last comma before it or, without a
        /// comma, the words after the street suffix, suite or box number.
        /// </summary>
        static void SplitCombined(string text, UsAddressParts parts, out string line)
        {
            line = text;
            var m = Regex.Match(text, @"^(?<rest>.*?)[\s,]+(?:(?<state>[A-Za-z]{2})\.?[\s,]+)?(?<zip>\d{5})(?:-?(?<zip4>\d{4}))?\s*$");
            if (!m.Success || (m.Groups["state"].Success && !StateFips.ContainsKey(m.Groups["state"].Value)))
            {
                m = Regex.Match(text, @"^(?<rest>.*?),\s*(?<state>[A-Za-z]{2})\.?\s*$");
                if (!m.Success || !StateFips.ContainsKey(m.Groups["state"].Value))
                    return;
            }

            string rest = m.Groups["rest"].Value.TrimEnd(' ', ',');
            string city;
            int comma = rest.LastIndexOf(',');
            if (comma >= 0)
            {
                city = rest.Substring(comma + 1);
                line = rest.Substring(0, comma);
            }
            else
            {
                var tokens = Tokens(rest);
                int end = EndOfDeliveryLine(tokens);
                city = string.Join(" ", tokens.Skip(end));
                line = string.Join(" ", tokens.Take(end));
            }

            SetCityStateZip(parts, city, m.Groups["state"].Value, m.Groups["zip"].Value, m.Groups["zip4"].Value);
        }

        /// <summary>
        /// Number of tokens that belong to the delivery line when a city follows it without a
        /// comma: through the suite number, box number or street suffix (and a short post
        /// direction after it); all tokens when none is found.
        /// </summary>
        static int EndOfDeliveryLine(List<string> tokens)
        {
            int number = tokens.FindIndex(StartsWithDigit);
            // The suffix follows at least one name word (and the pre-direction, if any).
            int firstSuffix = number + 2;
            if (number >= 0 && number + 2 < tokens.Count && Directions.ContainsKey(tokens[number + 1]))
                firstSuffix++;
            int end = -1;
            for (int i = 0; i < tokens.Count; i++)
            {
                if (IsSuiteDesignator(tokens, i) || IsBoxWord(tokens, i))
                {
                    end = Math.Min(i + 2, tokens.Count);
                }
                else if (tokens[i].StartsWith("#") && tokens[i].Length > 1)
                {
                    end = i + 1;
                }
                else if (end < 0 && number >= 0 && i >= firstSuffix && Suffixes.ContainsKey(tokens[i]))
                {
                    end = i + 1;
                    if (end < tokens.Count - 1 && tokens[end].Length <= 2 && Directions.ContainsKey(tokens[end]))
                        end++;
                }
            }

            return end < 0 ? tokens.Count : end;
        }

        static bool IsBoxWord(List<string> tokens, int i)
        {
            return tokens[i].Equals("Box", StringComparison.OrdinalIgnoreCase) && i + 1 < tokens.Count && StartsWithDigit(tokens[i + 1]);
        }

        static bool IsSuiteDesignator(List<string> tokens, int i)
        {
            return SuiteTypes.ContainsKey(tokens[i]) && i + 1 < tokens.Count;
        }

        /// <summary>
        /// [leading] number [pre-dir] name [suffix] [post-dir] [suite-type suite-number] [trailing];
        /// or a PO box; or a rural route / highway contract with its box.
        /// </summary>
        static void ParseLine(List<string> tokens, UsAddressParts parts)
        {
            if (ParseBox(tokens, parts))
                return;

            int i = tokens.FindIndex(StartsWithDigit);
            if (i >= 0)
            {
                parts.LeadingData = string.Join(" ", tokens.Take(i));
                parts.StreetNumber = tokens[i];
                i++;
                // A half number ("123 1/2 Main St") stays with the street number.
                if (i < tokens.Count && tokens[i] == "1/2")
                {
                    parts.StreetNumber += " " + tokens[i];
                    i++;
                }
            }
            else
            {
                i = 0;
            }

            // A direction is the pre-direction when a name follows it ("N Main St", "N Court St"),
            // not when only the suffix does ("North Ave").
            if (i + 1 < tokens.Count && Directions.ContainsKey(tokens[i]) && !IsSuiteDesignator(tokens, i + 1)
                && (!Suffixes.ContainsKey(tokens[i + 1]) || (i + 2 < tokens.Count && Suffixes.ContainsKey(tokens[i + 2]))))
            {
                parts.StreetPreDir = Directions[tokens[i]];
                i++;
            }

            var name = new List<string>();
            for (; i < tokens.Count; i++)
            {
                if (IsSuiteDesignator(tokens, i) || (tokens[i].StartsWith("#") && tokens[i].Length > 1))
                    break;
                if (name.Count > 0 && Suffixes.ContainsKey(tokens[i]))
                {
                    parts.StreetSuffix = Suffixes[tokens[i]];
                    i++;
                    if (i < tokens.Count && Directions.ContainsKey(tokens[i]))
                    {
                        parts.StreetPostDir = Directions[tokens[i]];
                        i++;
                    }
                    break;
                }
                name.Add(tokens[i]);
            }

            // Without a suffix, a short direction at the end of a longer name is the post direction.
            if (parts.StreetSuffix.Length == 0 && name.Count > 1 && name[^1].Length <= 2 && Directions.ContainsKey(name[^1]))
            {
                parts.StreetPostDir = Directions[name[^1]];
                name.RemoveAt(name.Count - 1);
            }

            parts.StreetName = string.Join(" ", name);

            if (i < tokens.Count && tokens[i].StartsWith("#") && tokens[i].Length > 1)
            {
                parts.SuiteType = "#";
                parts.SuiteNumber = tokens[i].Substring(1);
                i++;
            }
            else if (i < tokens.Count && IsSuiteDesignator(tokens, i))
            {
                parts.SuiteType = SuiteTypes[tokens[i]];
                parts.SuiteNumber = tokens[i + 1];
                i += 2;
            }

            parts.TrailingData = string.Join(" ", tokens.Skip(i));

            if (parts.StreetName.Length == 0)
            {
                parts.ReturnCode = UsAddressParts.ParseFailedCode;
                return;
            }

            parts.AddressType = "S";
        }

        /// <summary>
        /// "PO Box 12" (also "P.O. Box", "POB", "Post Office Box", "Box") gives type "P"; "RR 2 Box 5"
        /// or "HC 3 Box 7" gives type "R".
        /// </summary>
        static bool ParseBox(List<string> tokens, UsAddressParts parts)
        {
            for (int i = 0; i < tokens.Count; i++)
            {
                string t = tokens[i].ToUpperInvariant();
                int next = -1;
                string ruralType = null;

                if (t == "PO" && i + 2 < tokens.Count && tokens[i + 1].Equals("Box", StringComparison.OrdinalIgnoreCase))
                    next = i + 2;
                else if (t == "POB" && i + 1 < tokens.Count)
                    next = i + 1;
                else if (t == "POST" && i + 3 < tokens.Count && tokens[i + 1].Equals("Office", StringComparison.OrdinalIgnoreCase) && tokens[i + 2].Equals("Box", StringComparison.OrdinalIgnoreCase))
                    next = i + 3;
                else if (t == "BOX" && i == 0 && i + 1 < tokens.Count)
                    next = i + 1;
                else if ((t == "RR" || t == "HC") && i + 1 < tokens.Count)
                {
                    ruralType = t;
                    next = i + 1;
                }
                else if (t == "RURAL" && i + 2 < tokens.Count && tokens[i + 1].Equals("Route", StringComparison.OrdinalIgnoreCase))
                {
                    ruralType = "RR";
                    next = i + 2;
                }

                if (next < 0 || !StartsWithDigit(tokens[next]))
                    continue;

                parts.LeadingData = string.Join(" ", tokens.Take(i));
                int end = next + 1;
                if (ruralType == null)
                {
                    parts.BoxType = "PO Box";
                    parts.BoxNumber = tokens[next];
                    parts.AddressType = "P";
                }
                else
                {
                    parts.BoxType = ruralType;
                    parts.BoxTypeNumber = tokens[next];
                    if (end + 1 < tokens.Count && tokens[end].Equals("Box", StringComparison.OrdinalIgnoreCase))
                    {
                        parts.BoxNumber = tokens[end + 1];
                        end += 2;
                    }
                    parts.AddressType = "R";
                }

                parts.TrailingData = string.Join(" ", tokens.Skip(end));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Words split on blanks and commas, with trailing periods dropped ("St." is "St") and
        /// "P.O." read as "PO".
        /// </summary>
        static List<string> Tokens(string text)
        {
            return (text ?? "").Split(new[] { ' ', '\t', ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => t.Equals("P.O.", StringComparison.OrdinalIgnoreCase) ? "PO" : t.TrimEnd('.'))
                .Where(t => t.Length > 0)
                .ToList();
        }

        static bool StartsWithDigit(string token)
        {
            return token.Length > 0 && char.IsDigit(token[0]);
        }

        static void ApplyCase(UsAddressParts parts, string capitalization)
        {
            Func<string, string> words;
            Func<string, string> codes;
            switch ((capitalization ?? "").ToUpperInvariant())
            {
                case "UPPER":
                    words = codes = s => s.ToUpperInvariant();
                    break;
                case "LOWER":
                    words = codes = s => s.ToLowerInvariant();
                    break;
                case "NONE":
                    words = codes = s => s;
                    break;
                default:
                    words = TitleCase;
                    codes = s => s.ToUpperInvariant();
                    break;
            }

            parts.LeadingData = words(parts.LeadingData);
            parts.TrailingData = words(parts.TrailingData);
            parts.StreetNumber = codes(parts.StreetNumber);
            parts.StreetPreDir = codes(parts.StreetPreDir);
            parts.StreetName = words(parts.StreetName);
            parts.StreetSuffix = words(parts.StreetSuffix);
            parts.StreetPostDir = codes(parts.StreetPostDir);
            parts.SuiteType = words(parts.SuiteType);
            parts.SuiteNumber = codes(parts.SuiteNumber);
            parts.BoxType = parts.BoxType == "PO Box" ? codes("PO") + " " + words("Box") : codes(parts.BoxType);
            // Box is built here, from the parts in their output case: "PO Box 12", "RR 2 Box 5".
            parts.Box = parts.BoxType.Length == 0 ? "" : UsAddressParts.Join(parts.BoxType, parts.BoxTypeNumber,
                parts.AddressType == "R" && parts.BoxNumber.Length > 0 ? words("Box") : "", parts.BoxNumber);
            parts.City = words(parts.City);
            parts.State = codes(parts.State);
        }

        /// <summary>
        /// "MAIN" and "main" become "Main", "McKinley" stays; "5TH" becomes "5th".
        /// </summary>
        static string TitleCase(string text)
        {
            return string.Join(" ", text.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(w => w.Any(char.IsUpper) && w.Any(char.IsLower) ? w
                    : char.IsLetter(w[0])
                    ? char.ToUpperInvariant(w[0]) + w.Substring(1).ToLowerInvariant()
                    : w.ToLowerInvariant()));
        }
    }
}
