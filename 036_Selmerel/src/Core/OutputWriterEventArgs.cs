using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Class to store output category, severity and message.
    /// </summary>
    public class OutputWriterEventArgs : EventArgs
    {
        /// <summary>
        /// Public fields rather than properties, so they cannot take part in property-based data
        /// binding.
        /// </summary>
        public string Category;
        public string Message;
        public TraceSeverity Severity;
    }
}
