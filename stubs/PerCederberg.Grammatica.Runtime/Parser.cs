// Stand-in for the Grammatica runtime (see the project file): the base of the generated parsers. It holds
// the production patterns (the first one added is the start), makes the tokenizer through NewTokenizer,
// reads the tokens and hands them to the parsing algorithm of the subclass. Errors end up in a
// ParserLogException; a grammar that cannot work gives a ParserCreationException.
using System.Collections.Generic;
using System.IO;

namespace PerCederberg.Grammatica.Runtime
{
    public abstract class Parser
    {
        private readonly TextReader _input;
        private readonly Analyzer _analyzer;
        private readonly List<ProductionPattern> _patterns = new List<ProductionPattern>();
        private readonly Dictionary<int, ProductionPattern> _patternsById = new Dictionary<int, ProductionPattern>();

        protected Parser(TextReader input)
            : this(input, null)
        {
        }

        protected Parser(TextReader input, Analyzer analyzer)
        {
            _input = input;
            _analyzer = analyzer ?? new Analyzer();
        }

        /// <summary>The analyzer whose callbacks build the parse tree.</summary>
        protected Analyzer Analyzer => _analyzer;

        /// <summary>Makes the tokenizer with the token patterns of this grammar.</summary>
        protected abstract Tokenizer NewTokenizer(TextReader input);

        public void AddPattern(ProductionPattern pattern)
        {
            if (_patternsById.ContainsKey(pattern.Id))
            {
                throw new ParserCreationException("production pattern id " + pattern.Id + " (" + pattern.Name + ") is added twice");
            }
            _patterns.Add(pattern);
            _patternsById[pattern.Id] = pattern;
        }

        protected ProductionPattern GetPattern(int id)
        {
            return _patternsById.TryGetValue(id, out ProductionPattern pattern) ? pattern : null;
        }

        /// <summary>
        /// Parses the whole input and returns the root of the parse tree, as left by the analyzer.
        /// </summary>
        /// <exception cref="ParserLogException">the input does not follow the grammar</exception>
        /// <exception cref="ParserCreationException">the grammar itself cannot be used</exception>
        public Node Parse()
        {
            Tokenizer tokenizer = NewTokenizer(_input);
            CheckGrammar(tokenizer);

            var tokens = new List<Token>();
            try
            {
                for (Token token = tokenizer.Next(); token != null; token = tokenizer.Next())
                {
                    tokens.Add(token);
                }
            }
            catch (ParseException e)
            {
                var log = new ParserLogException();
                log.AddError(e);
                throw log;
            }

            return ParseTokens(_patterns[0], tokens, tokenizer);
        }

        /// <summary>Parses <paramref name="tokens"/> as <paramref name="start"/> and runs the analyzer.</summary>
        protected abstract Node ParseTokens(ProductionPattern start, IReadOnlyList<Token> tokens, Tokenizer tokenizer);

        private void CheckGrammar(Tokenizer tokenizer)
        {
            if (_patterns.Count == 0)
            {
                throw new ParserCreationException("the parser has no production patterns");
            }
            foreach (ProductionPattern pattern in _patterns)
            {
                if (pattern.Alternatives.Count == 0)
                {
                    throw new ParserCreationException("production pattern " + pattern + " has no alternatives");
                }
                foreach (ProductionPatternAlternative alt in pattern.Alternatives)
                {
                    foreach (ProductionPatternElement element in alt.Elements)
                    {
                        bool known = element.IsToken
                            ? tokenizer.GetPattern(element.Id) != null
                            : _patternsById.ContainsKey(element.Id);
                        if (!known)
                        {
                            throw new ParserCreationException("production pattern " + pattern + " refers to "
                                                              + (element.IsToken ? "token" : "production")
                                                              + " id " + element.Id + ", which is not defined");
                        }
                        if (element.MinCount < 0 || (element.MaxCount >= 0 && element.MaxCount < element.MinCount))
                        {
                            throw new ParserCreationException("production pattern " + pattern
                                                              + " has an element with bad repeat counts");
                        }
                    }
                }
            }
        }
    }
}
