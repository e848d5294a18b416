/*
 * Implements IFTSProvider with no index behind it: every operation throws
 * FullTextSearchNotReadyException with its localized not-ready message, and only DbInfo holds a
 * value.
 */
using System.Collections.Generic;

namespace Selmerel.Core
{
    public class NullFullTextSearch : IFTSProvider
    {
        /// <summary>
        /// Settable like any auto-property; setting it does not make the other members work.
        /// </summary>
        public DatabaseInfo DbInfo { get; set; }

        public void CreateIndex(string tableName, IFTSTableOptions tableOptions)
        {
            throw new FullTextSearchNotReadyException();
        }

        public void PopulateIndex(string[] filePaths)
        {
            throw new FullTextSearchNotReadyException();
        }

        public void DeleteFromIndex(string[] filePaths)
        {
            throw new FullTextSearchNotReadyException();
        }

        public void DropIndex(string tableName)
        {
            throw new FullTextSearchNotReadyException();
        }

        public void SynchronizeIndex(string[] filePaths)
        {
            throw new FullTextSearchNotReadyException();
        }

        /// <summary>
        /// Throws before looking at any argument, so null or empty keywords fail the same way as
        /// valid ones.
        /// </summary>
        public Dictionary<int, List<string>> PhraseSearch(string keyword, int proximity, string filterType, int numResults = -1)
        {
            throw new FullTextSearchNotReadyException();
        }

        public void UpdateFileNameInIndex(string newFilePath, string previousFilePath)
        {
            throw new FullTextSearchNotReadyException();
        }

        public void UpdateFilePathInIndex(string newFilePath, string previousFilePath)
        {
            throw new FullTextSearchNotReadyException();
        }
    }
}
