/*
 * Adds two linear lookups to a list of id-description pairs, by id or by exact description. Each
 * returns the index of the first match, or -1 when nothing matches.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Query
{
    /// <summary>
    /// A list of id and description pairs.
    /// </summary>
    [Serializable]
    public class IDDescriptionList : List<IDDescription>
    {
        public int IndexOf(long id)
        {
            for (int i = 0; i < Count; i++)
                if (this[i].Id == id)
                    return i;

            return -1;
        }
        /// <summary>
        /// Descriptions are matched with string ==, so the match is case-sensitive and a null
        /// argument matches only entries with a null Description.
        /// </summary>
        public int IndexOf(string description)
        {
            for (int i = 0; i < Count; i++)
                if (this[i].Description == description)
                    return i;

            return -1;
        }
    }
}
