/*
 * Searches a file of sorted, fixed-length 128-byte index keys. The constructor opens the file and
 * derives the key count from its length. Find and FindFirst run a binary search that reads keys by
 * position, and Find then scans outward from the match to collect every equal key. All reads seek
 * one shared stream, so each seek-and-read is done under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using FileStream = System.IO.FileStream;

namespace Selmerel.Transfer
{
    internal class SearchableIndexFileReader : IndexFileBase
    {
        /// <summary>
        /// Collecting more than this many equal keys makes GetAllKeys throw.
        /// </summary>
        private const int INT_MaximumKeyCount = 10000; // limit to how many duplicate keys we look for and return

        private readonly object _Locker = new object();

        /// <summary>
        /// The binary search is correct only if the file's keys are sorted in the order this
        /// comparer defines.
        /// </summary>
        private readonly KeyComparer Comparer;

        private readonly Type[] KeyValueTypes;

        private readonly Stream Stream;

        private readonly long TotalKeys;

        protected long Length;

        private ObjectKey[] EmptyArray = Array.Empty<ObjectKey>();

        public SearchableIndexFileReader(string filePath, Type[] keyTypes, KeyComparer comparer) : base(filePath)
        {
            Comparer = comparer;

            try
            {
                Stream = CreateReadStream(FilePath);
                KeyValueTypes = keyTypes;
                Length = Stream.Length;
                // Trailing bytes short of a full key are not counted, so a 1300-byte file holds 10
                // keys, at positions 0 to 9.
                TotalKeys = Length / 128;
            }
            catch (Exception e)
            {
                throw new TransferException(e);
            }
        }

        private ObjectKey[] BinarySearchKeys(ObjectKey compareKey, bool returnFirst = false)
        {
            // Each key in the index is fixed length so look up is not an offset like an object array would be.

            long upperBound = TotalKeys - 1;
            long lowerBound = 0;
            while (lowerBound <= upperBound)
            {
                // With bounds 0 and 9 the first probe is key 4. A probed key that compares less
                // than the search key moves the lower bound to 5.
                long key = (lowerBound + upperBound) / 2;
                ObjectKey readKey = ReadKey(key);
                int comparison = Compare(readKey, compareKey);
                if (comparison == 0)
                {
                    if (returnFirst)
                    {
                        return new[] {readKey};
                    }
                    // The probe lands on some equal key, not necessarily the first of a run of
                    // duplicates, so GetAllKeys widens the result in both directions.
                    return GetAllKeys(readKey, key);
                }
                if (comparison < 0)
                {
                    // Does the key belong to the upper half? If so, set the next lower bound to be the current guess plus one.
                    lowerBound = key + 1;
                }
                else if (comparison > 0)
                {
                    // Does the key belong to the lower half? If so, set the current key to be your new upper bound.
                    upperBound = key - 1;
                }
            }

            return EmptyArray;
        }

        private ObjectKey ReadKey(long startKey)
        {
            int keyLength = 128;
            lock (_Locker)
            {
                // Positions are key indexes, so key 3 starts at byte 384.
                Stream.Position = startKey*keyLength;
                byte[] bytes = new byte[keyLength];
                // A short read means the file ends inside the key, and it is reported as an error.
                int bytesRead = Stream.Read(bytes, 0, keyLength);
                if (bytesRead != keyLength)
                {
                  throw new TransferException(string.Format(Messages.UnexpectedEndOfIndexFileEncounteredReadingKey.Text));  
                }

                var key = ObjectKey.FromFixedLengthString(bytes, KeyValueTypes);
                return key;
            }
        }

        private ObjectKey[] GetAllKeys(ObjectKey key, long startAt)
        {
            long i = startAt;
            List<ObjectKey> keys = new List<ObjectKey>();
            ObjectKey k = null;
            // The backward scan starts at the matched position itself, so the match is included
            // once; the forward scan then starts one past it.
            while (i >= 0 && (k = ReadKey(i)) != null)
            {
                if (Compare(key, k) != 0)
                {
                    break;
                }
                keys.Add(k);
                i--;

                // The limit is checked after adding, so the exception comes when the count reaches
                // 10001.
                if (keys.Count > INT_MaximumKeyCount)
                {
                    throw new TransferException(string.Format(
                        Messages.SearchableIndexFileReaderMaximumCountOfP0ExceededForIndexKeysValueP1.Text,
                        INT_MaximumKeyCount, key));
                }
            }

            i = startAt + 1;
            while (i < TotalKeys && (k = ReadKey(i)) != null)
            {
                if (Compare(key, k) != 0)
                {
                    break;
                }
                keys.Add(k);
                i++;

                if (keys.Count > INT_MaximumKeyCount)
                {
                    throw new TransferException(string.Format(
                        Messages.SearchableIndexFileReaderMaximumCountOfP0ExceededForIndexKeysValueP1.Text,
                        INT_MaximumKeyCount, key));
                }
            }

            // Keys come back as the match first, then earlier equal keys in descending position,
            // then later ones in ascending position.
            return keys.ToArray();
        }

        private int Compare(ObjectKey key, ObjectKey compareKey)
        {
            return Comparer.Compare(key, compareKey);
        }

        public ObjectKey[] Find(ObjectKey key)
        {
            try
            {
                return BinarySearchKeys(key);
            }
            catch (Exception e)
            {
                throw new TransferException(e);
            }
        }

        public ObjectKey FindFirst(ObjectKey compareKey)
        {
            // The key returned is whichever equal key the search probed first, not necessarily the
            // one at the lowest position.
            ObjectKey[] keys = BinarySearchKeys(compareKey, true);
            if (keys == null || keys.Length == 0)
            {
                return null;
            }

            return keys[0];
        }

        protected override void OnClose()
        {
            lock (_Locker)
            {
                Stream?.Close();
            }
        }
    }
}
