using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Event arguments for list changes, since these events also having a list,
    /// INamedList also implements IList se we have to differentiate events for names
    /// which is a composite of IList event + an index
    /// </summary>
    [Serializable]
    public class NamedObjectListEventArgs : EventArgs
    {
        public int Index;
        public INamed Item;

        /// <summary>
        /// Index is the position of the named item in the list that raised the event.
        /// </summary>
        public NamedObjectListEventArgs(int index, INamed item)
        {
            Index = index;
            Item = item;
        }
    }
}
