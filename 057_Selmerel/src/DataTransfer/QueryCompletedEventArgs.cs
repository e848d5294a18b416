/*
 * Event data that pairs an input string with its output string, both set once in the constructor.
 */
using System;

namespace Selmerel.DataTransfer
{
    public class QueryCompletedEventArgs : EventArgs
    {
        public string Input { get; }
        public string Output { get; }

        public QueryCompletedEventArgs(string input, string output)
        {
            Input = input;
            Output = output;
        }
    }
}
