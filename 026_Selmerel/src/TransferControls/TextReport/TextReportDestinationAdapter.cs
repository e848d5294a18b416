/*
 * Event-argument holders with settable members: one carries a changed line pattern with a string
 * array and a list of line patterns; two each carry a single integer.
 */
using System;
using System.Collections.Generic;
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport
{
    public class PatternChangedEventArgs : EventArgs
    {
        public LinePattern Pattern;
        public string[] After;
        public List<LinePattern> ModifiedPatterns;
    }

    public class TextPositionChangedEventArgs : EventArgs
    {
        public int CurrentPosition { get; set; }
    }

    public class CurrentPatternLineEventArgs : EventArgs
    {
        public int Current { get; set; }
    }
}
