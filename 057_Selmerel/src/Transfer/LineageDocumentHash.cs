/*
 * Groups lineage documents under a hash string so that documents sharing a hash can be found
 * together. A list is created on the first Add for a hash and is never removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    class LineageDocumentHash
    {
        readonly Dictionary<String, List<LineageDocument>> _DocumentHash = new Dictionary<String, List<LineageDocument>>();

        /// <summary>
        /// An unknown hash yields a new empty list that is not stored. A known hash yields the
        /// stored list itself, so changing it changes the grouping.
        /// </summary>
        public IEnumerable<LineageDocument> GetDocuments(String hash)
        {
            List<LineageDocument> list = GetList(hash);

            return (list == null) ? new List<LineageDocument>() : list;
        }

        /// <summary>
        /// A hash counts as duplicated once its list holds two or more documents.
        /// </summary>
        public IEnumerable<List<LineageDocument>> GetListsContainingDuplicates()
        {
            return _DocumentHash.Values.Where(list => list.Count > 1);
        }

        private List<LineageDocument> GetList(String hash)
        {
            List<LineageDocument> list = null;

            _DocumentHash.TryGetValue(hash, out list);

            return list;
        }

        public void Add(string hash, LineageDocument document)
        {
            List<LineageDocument> list = GetList(hash);

            if (list == null)
            {
                list = new List<LineageDocument>();
                _DocumentHash[hash] = list;
            }

            list.Add(document);
        }
    }
}
