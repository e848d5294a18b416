/*
 * Named on/off warning flags; WarningFlagList builds entries from a name and a flag and reports
 * true for any name it holds no flag for.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Core
{
    [Serializable()]
    public class WarningFlagList : NamedObjectList<WarningFlag>
    {
        public void Add(string name, bool flag)
        {
            WarningFlag wf = new WarningFlag();
            wf.Name = name;
            wf.Flag = flag;
            Add(wf);
        }

        public bool Retrieve(string name)
        {
            // Unknown names default to true, so Retrieve on an empty list returns true.
            if (IndexOf(name) >= 0)
                return this[name].Flag;

            return true;
        }
    }

    public class WarningFlag : NamedBase
    {
        public WarningFlag()
        {
        }

        public WarningFlag(string name, bool flag)
        {
            Name = name;
            Flag = flag;
        }

        public bool Flag { get; set; }
    }
}
