// Stand-in for the Grammatica runtime (see the project file): a token read by the Tokenizer, a leaf of
// the parse tree.
namespace PerCederberg.Grammatica.Runtime
{
    public class Token : Node
    {
        private readonly TokenPattern _pattern;
        private readonly string _image;
        private readonly int _line;
        private readonly int _column;

        public Token(TokenPattern pattern, string image, int line, int column)
        {
            _pattern = pattern;
            _image = image;
            _line = line;
            _column = column;
        }

        public override int Id => _pattern.Id;

        public override string Name => _pattern.Name;

        public TokenPattern Pattern => _pattern;

        /// <summary>The text of the input that this token matched.</summary>
        public string GetImage()
        {
            return _image;
        }

        public override int GetStartLine()
        {
            return _line;
        }

        public override int GetStartColumn()
        {
            return _column;
        }

        public override string ToString()
        {
            return Name + "(" + Id + "): \"" + _image + "\", line: " + _line + ", col: " + _column;
        }
    }
}
