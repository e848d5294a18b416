// Stand-in for the Grammatica runtime (see the project file): thrown when the token or production patterns
// given to a tokenizer or parser do not make a usable grammar (a bad regular expression, a duplicate id, a
// reference to a production that was never added, no patterns at all).
using System;

namespace PerCederberg.Grammatica.Runtime
{
    public class ParserCreationException : Exception
    {
        public ParserCreationException(string message)
            : base(message)
        {
        }
    }
}
