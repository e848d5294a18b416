/*
 * Keeps a record's name/value pairs in an ordered list and treats the first entry specially.
 * Reading it on an empty list gives null, setting it appends when empty and replaces otherwise,
 * and removing it does nothing when the list is empty.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    public class DimensionTableRecord
    {
        public readonly List<NameValue> Values = new List<NameValue>();

        public NameValue GetFirstValue()
        {
            return Values.Count > 0 ? Values[0] : null;
        }

        public void SetFirstValue(NameValue namevalue)
        {
            if (Values.Count < 1)
                Values.Add(namevalue);
            else
                Values[0] = namevalue;
        }

        public void RemoveFirstValue()
        {
            if (Values.Count > 0)
                Values.RemoveAt(0);
        }
    }
}
