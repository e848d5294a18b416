/*
 * Ordered list of query elements, searched by path or sequence number with linear scans that
 * return the first match.
 */
using System;
using System.Collections;

namespace Selmerel.Core
{
    [Serializable]
    public class CPMetaQueryElementList : CollectionBase
    {
        public CPMetaQueryElement this[int index]
        {
            get { return (CPMetaQueryElement) List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Unlike IndexOf, which returns -1, a path that is not found raises CPException.
        /// </summary>
        public CPMetaQueryElement this[string path]
        {
            get
            {
                foreach (CPMetaQueryElement queryElement in this)
                    if (queryElement.Path == path)
                        return queryElement;
                throw new CPException(
                   string.Format(Selmerel.Localization.Localizable.Messages.InvalidQueryElementPathP0.Text, path));
            }
        }

        public int Add(CPMetaQueryElement element)
        {
            return List.Add(element);
        }

        public int IndexOf(string path)
        {
            for (int i = 0; i < Count; i++)
                if (this[i].Path == path)
                    return i;
            return -1;
        }

        /// <summary>
        /// Matches Sequence exactly, so when two elements share a sequence only the first is found.
        /// </summary>
        public int IndexBySeq(int seqNumber)
        {
            for (int i = 0; i < Count; i++)
                if (this[i].Sequence == seqNumber)
                    return i;
            return -1;
        }
    }
}
