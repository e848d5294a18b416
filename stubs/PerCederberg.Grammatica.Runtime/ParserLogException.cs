// Stand-in for the Grammatica runtime (see the project file): what Parser.Parse throws when the input has
// errors; it holds the ParseExceptions found, first error first.
using System;
using System.Collections.Generic;

namespace PerCederberg.Grammatica.Runtime
{
    public class ParserLogException : Exception
    {
        private readonly List<ParseException> _errors = new List<ParseException>();

        public int GetErrorCount()
        {
            return _errors.Count;
        }

        public ParseException GetError(int index)
        {
            return _errors[index];
        }

        internal void AddError(ParseException e)
        {
            _errors.Add(e);
        }

        public override string Message
        {
            get
            {
                var messages = new List<string>();
                foreach (ParseException e in _errors)
                {
                    messages.Add(e.Message);
                }
                return string.Join(Environment.NewLine, messages);
            }
        }
    }
}
