/*
 * Loads synonym groups from a file or stream, answers which words share a group with a given
 * phrase, and tokenizes element names for the matcher. Each line of the form 'left = a|b|c' links
 * the right-hand words into the left word's group. GetOrCreate keeps one Synonym object per text,
 * and the top-level map finds it by that text.
 */
using System.Text;

#nullable enable

namespace Selmerel.Core
{
    public class SynonymDictionary
    {
        public Dictionary<string, Synonym> Dictionary = new(Synonym.Comparer);
        private readonly char delimiter = '|';
        public SynonymDictionary()
        {
        }

        public SynonymDictionary(string filePath)
        {
            using var fileReader = CPFileStream.CreateRead(filePath);
            LoadFile(fileReader);
        }

        /// <summary>
        /// The delimiter separates the right-hand words of each line; the other constructors keep
        /// '|'.
        /// </summary>
        public SynonymDictionary(Stream stream, char delimiter = '|')
        {
            this.delimiter = delimiter;
            LoadFile(stream);
        }

        public IEnumerable<Synonym> Synonyms { get; }



        /// <summary>
        /// Returns the whole group in insertion order, including the phrase itself. For example,
        /// after 'Cust = Customer|Client', GetSynonyms('Client') yields Cust, Customer, Client. An
        /// unknown phrase yields an empty sequence.
        /// </summary>
        public IEnumerable<Synonym> GetSynonyms(string phrase)
        {
            if (!Dictionary.TryGetValue(phrase, out var node))
            {
                return Array.Empty<Synonym>();
            }

            return node.GroupSynonyms.Values.OrderBy(item => item.Order).Select(item => item.Synonym);
        }

        public IEnumerable<string> GetSynonymNames(string phrase)
        {
            return GetSynonyms(phrase).Select(item => item.Text);
        }

        private void LoadFile(Stream stream)
        {
            using StreamReader reader = new(stream);
            while (true)
            {
                var line = reader.ReadLine();
                if (line == null) break;
                if (line.Trim().StartsWith("//")) continue;
                if (line.Trim().StartsWith("@CaseSensitive"))
                {
                    Dictionary = new Dictionary<string, Synonym>(StringComparer.CurrentCulture);
                }
                // Blank lines and the '@CaseSensitive' line also reach AddSynonym, which drops
                // them because they have no text on both sides of '='.
                AddSynonym(line);
            }
        }

        /// <summary>
        /// Names made only of letters and digits are split at capitals. Other names are first split
        /// at word breaks and, when camelTokenize is set, each piece is then split at capitals.
        /// Pieces made only of whitespace and punctuation, with no '#', are dropped, so 'A - B'
        /// gives [A, B].
        /// </summary>
        internal static string[] Tokenize(string phrase, bool camelTokenize)
        {
            phrase = phrase.Trim();
            if (phrase.All(c => char.IsLetterOrDigit(c)))
            {
                return Tokenize(phrase, char.IsUpper, true);
            }
            var result = Tokenize(phrase, IsWordBreak, false);
            if (camelTokenize)
            {
                result = result.SelectMany(item => Tokenize(item, char.IsUpper, true)).ToArray();
            }

            return result.Where(item =>
                !item.Trim().All(c => c != '#' && (char.IsWhiteSpace(c) || char.IsPunctuation(c)))).ToArray();
            // Dots do not break words, so 'dbo.Name' stays one token.
            bool IsWordBreak(char c) => char.IsPunctuation(c) && c != '.' || char.IsWhiteSpace(c) || c is '-' or '_';
        }

        /// <summary>
        /// Returns the phrase whole when camel mode meets a non-letter, so 'Addr2Line' is not
        /// split, or when the phrase is all lower or all upper case, so 'ID' stays one token.
        /// </summary>
        internal static string[] Tokenize(string phrase, Func<char, bool> delimiterCheck, bool camelTokenize = false)
        {
            if (camelTokenize && phrase.All(char.IsLetter) == false ||
                (phrase.All(char.IsLower) || phrase.All(char.IsUpper)))
            {
                return new[]
                {
                    phrase
                };
            }

            List<string> tokens = [];
            StringBuilder buffer = new();
            foreach (var c in phrase)
            {
                // A delimiter ends a token only when the buffer holds non-blank text, so leading
                // delimiters stay in the next token. In camel mode the capital starts the next
                // token, and a '#' is kept at the start of its token: 'Order#No' gives [Order,
                // #No].
                if (delimiterCheck(c) && buffer.ToString().Trim().Length > 0)
                {
                    tokens.Add(buffer.ToString());
                    buffer.Clear();
                    if (camelTokenize || c == '#')
                        buffer.Append(c);
                    continue;
                }

                buffer.Append(c);
            }

            if (buffer.Length > 0)
                tokens.Add(buffer.ToString().Trim());

            return tokens.ToArray();
        }

        /// <summary>
        /// Leading '&gt;' marks set CanOmitPrefix and '&lt;' marks set CanOmitSuffix, in any order;
        /// the left and right words all receive the flags, overwriting those set by earlier lines.
        /// </summary>
        private void AddSynonym(string line)
        {
            bool canOmitPrefix = false, canOmitSuffix = false;
            while (line.Length > 1 && (line[0] == '>' || line[0] == '<'))
            {
                var mark = line[0];
                line = line[1..];
                if (mark == '>')
                {
                    canOmitPrefix = true;
                    continue;
                }
                canOmitSuffix = true;
            }
            // Lines without non-empty text on both sides of '=' are ignored, and any text after a
            // second '=' is dropped.
            var parts = line.Split(['='], StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2) return;
            var leftText = parts[0].Trim();
            var left = GetOrCreate(leftText);
            left.CanOmitPrefix = canOmitPrefix;
            left.CanOmitSuffix = canOmitSuffix;
            var rightParts = parts[1].Trim().Split([delimiter], StringSplitOptions.RemoveEmptyEntries);
            foreach (var rightPart in rightParts)
            {
                var newSynonym = GetOrCreate(rightPart.Trim());
                newSynonym.CanOmitPrefix = canOmitPrefix;
                newSynonym.CanOmitSuffix = canOmitSuffix;
                left.Add(newSynonym);
            }
        }

        /// <summary>
        /// A new synonym starts as the only member of its own group, at order 0.
        /// </summary>
        private Synonym GetOrCreate(string name)
        {
            if (!Dictionary.TryGetValue(name, out var synonym))
            {
                synonym = new Synonym
                {
                    Text = name
                };
                synonym.GroupSynonyms[name] = new SynonymReference
                {
                    Order = 0,
                    Synonym = synonym
                };
                Dictionary.Add(name, synonym);
            }
            return synonym;
        }
    }
}
