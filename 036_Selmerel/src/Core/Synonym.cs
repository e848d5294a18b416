/*
 * One word or phrase in the synonym dictionary, with omit flags taken from the file's leading
 * marks. Every member of a group points to the same GroupSynonyms map, keyed ignoring case, so a
 * member added through one is visible from all. Adding a text already in the group changes nothing
 * and keeps its original order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
    public class Synonym
    {
        public string Text { get; set; } = null!;

        public bool CanOmitPrefix { get; set; }
        public bool CanOmitSuffix { get; set; }

        public Dictionary<string, SynonymReference> GroupSynonyms { get; set; } = new(Comparer);
        internal static StringComparer Comparer = StringComparer.CurrentCultureIgnoreCase;

        public void Add(Synonym newSynonym)
        {
            if (!GroupSynonyms.TryGetValue(newSynonym.Text, out var reference))
            {
                reference = new SynonymReference
                {
                    Order = GroupSynonyms.Count,
                    Synonym = newSynonym
                };
                GroupSynonyms[newSynonym.Text] = reference;
                // Make sure to link GroupSynonyms
                newSynonym.GroupSynonyms = GroupSynonyms;
            }
        }
    }
}
