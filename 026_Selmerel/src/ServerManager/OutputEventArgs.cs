/*
 * Event data carrying the name of an output category.
 */
using System;

namespace Selmerel.ServerManager
{
    public class OutputEventArgs : EventArgs
    {
        public OutputEventArgs(string category)
        {
            Category = category;
        }

        public string Category { get; }
    }
}
