// Stand-in for the Grammatica runtime (see the project file): one error found while tokenizing or parsing,
// with its kind, the offending input (its "info") and where it stands. For an unexpected token the info is
// the token image in double quotes, followed by " <NAME>" when the token comes from a regular expression
// pattern (a string pattern's image already names it), e.g. "'abc" <BAD_CCON> or ";".
using System;
using System.Collections.Generic;

namespace PerCederberg.Grammatica.Runtime
{
    public class ParseException : Exception
    {
        public enum ErrorType
        {
            UNEXPECTED_EOF,
            UNEXPECTED_CHAR,
            UNEXPECTED_TOKEN,
            UnexpectedEof = UNEXPECTED_EOF,
            UnexpectedChar = UNEXPECTED_CHAR,
            UnexpectedToken = UNEXPECTED_TOKEN
        }

        private readonly ErrorType _type;
        private readonly string _info;
        private readonly IList<string> _details;
        private readonly int _line;
        private readonly int _column;

        public ParseException(ErrorType type, string info, IList<string> details, int line, int column)
        {
            _type = type;
            _info = info;
            _details = details ?? Array.Empty<string>();
            _line = line;
            _column = column;
        }

        public ErrorType GetErrorType()
        {
            return _type;
        }

        public string GetInfo()
        {
            return _info;
        }

        public int GetLine()
        {
            return _line;
        }

        public int GetColumn()
        {
            return _column;
        }

        public override string Message
        {
            get
            {
                string text;
                switch (_type)
                {
                    case ErrorType.UNEXPECTED_EOF:
                        text = "unexpected end of file";
                        break;
                    case ErrorType.UNEXPECTED_CHAR:
                        text = "unexpected character '" + _info + "'";
                        break;
                    default:
                        text = "unexpected token " + _info;
                        break;
                }
                if (_details.Count > 0)
                {
                    text += ", expected " + (_details.Count > 1 ? "one of " : "") + string.Join(", ", _details);
                }
                if (_line > 0)
                {
                    text += ", on line: " + _line + " column: " + _column;
                }
                return text;
            }
        }
    }
}
