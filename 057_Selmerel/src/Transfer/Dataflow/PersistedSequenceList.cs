/*
 * A list of PersistedSequence objects built from a generic persisted list, with each entry
 * converted through the PersistedSequence copy constructor.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using System.Collections.Generic;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    public class PersistedSequenceList: List<PersistedSequence>
    {
        public PersistedSequenceList()
        {
        }
        
        public PersistedSequenceList(PersistableList baseList)
        {
            AddFromBaseList(baseList);
        }

        public void AddFromBaseList(PersistableList list)
        {
            foreach (PersistableBase pb in list)
            {
                Add(new PersistedSequence(pb));
            }
        }

        /// <summary>
        /// Removes every entry with the given Id, and does nothing when none matches.
        /// </summary>
        public void Remove(long persistableId)
        {
            RemoveAll(persistableObject => persistableObject.Id == persistableId);
        }
    }
}
