/*
 * Remembers the previous listing, compared by upper-cased full name, so polls report only newly
 * appeared files.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    public class FileCache
    {
        /// <summary>
        /// Key is the upper-cased name, value the original spelling. The whole dictionary is
        /// replaced on each GetNewFiles call.
        /// </summary>
        private Dictionary<string, string> _CachedList = new Dictionary<string, string>();
        private readonly object _Locker = new object();

        public FileCache(FileInfoWrapper[] infos)
        {
            foreach (FileInfoWrapper info in infos)
            {
                AddFileToCache(info);
            }
        }

        private void AddFileToCache(FileInfoWrapper info)
        {
            string key = info.FullName.ToUpper();
            if (!_CachedList.ContainsKey(key))
            {
                _CachedList.Add(key, info.FullName);
            }
        }

        /// <summary>
        /// Example: with a cache of {A, B} and a listing of {b, C}, only C is returned and the
        /// cache becomes {B, C}. A is forgotten and would be reported again if it reappeared. Names
        /// differing only in case count once.
        /// </summary>
        public FileInfoWrapper[] GetNewFiles(FileInfoWrapper[] directoryListing)
        {
            FileInfoWrapper[] newFileArray;
            lock (_Locker)
            {
                var updatedInfo = new Dictionary<string, string>();
                var retVal = new List<FileInfoWrapper>();

                foreach (var nextInfo in directoryListing)
                {
                    var key = nextInfo.FullName.ToUpper();
                    if (!updatedInfo.ContainsKey(key))
                    {
                        updatedInfo.Add(key, nextInfo.FullName);
                        if (!_CachedList.ContainsKey(nextInfo.FullName.ToUpper()))
                        {
                            retVal.Add(nextInfo);
                        }
                    }
                }

                _CachedList = updatedInfo;
                newFileArray = retVal.ToArray();
            }

            return newFileArray;
        }
    }
}
