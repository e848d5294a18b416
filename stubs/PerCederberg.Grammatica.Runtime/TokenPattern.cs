// Stand-in for the Grammatica runtime (see the project file): one kind of token, matched by a plain string
// or by a regular expression. Ignored tokens (whitespace) are read and dropped by the tokenizer.
namespace PerCederberg.Grammatica.Runtime
{
    public class TokenPattern
    {
        public enum PatternType
        {
            STRING,
            REGEXP,
            String = STRING,
            Regexp = REGEXP
        }

        public TokenPattern(int id, string name, PatternType type, string pattern)
        {
            Id = id;
            Name = name;
            Type = type;
            Pattern = pattern;
        }

        public int Id { get; }

        public string Name { get; }

        public PatternType Type { get; }

        public string Pattern { get; }

        /// <summary>When true, tokens of this pattern are skipped and never reach the parser.</summary>
        public bool Ignore { get; set; }

        public override string ToString()
        {
            return Type == PatternType.STRING ? "\"" + Pattern + "\"" : "<" + Name + ">";
        }
    }
}
