/*
 * Named list of lineage documents keyed by document path. Lookup creates a missing document, and
 * removal reports what it removed.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class LineageDocumentList : NamedObjectList<LineageDocument>
    {
        public LineageDocumentList() : base(false)
        {
        }

        public LineageDocument Get(string documentPath)
        {
            if (TryGet(documentPath, out LineageDocument result))
                return result;
            result = new LineageDocument(documentPath);
            Add(result);
            return result;
        }

        /// <summary>
        /// An absent path is a no-op. A removed document is appended to the caller's list so that
        /// LineageGraph can unlink its dependencies afterwards.
        /// </summary>
        public void RemoveDocument(string documentPath, List<LineageItem> itemsRemoved)
        {
            LineageDocument document;
            if (TryGet(documentPath, out document))
            {
                Remove(document);
                itemsRemoved.Add(document);
            }
        }
    }
}
