/*
 * Base for log entries: subclasses supply error and warning counts, from which HasErrors and
 * HasWarnings follow, and keyword matching returns false unless overridden.
 */
using System.Xml.Serialization;

namespace Selmerel.Transfer.Log
{
    public abstract class LogItemBase
    {
        [XmlIgnore]
        public abstract int ErrorCount { get; }

        [XmlIgnore]
        public bool HasErrors => ErrorCount > 0;

        [XmlIgnore]
        public abstract int WarningCount { get; }

        [XmlIgnore]
        public bool HasWarnings => WarningCount > 0;

        public virtual bool ContainsKeyword(string keyword)
        {
            return false;
        }
    }
}
