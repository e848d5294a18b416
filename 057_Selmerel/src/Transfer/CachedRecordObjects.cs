/*
 * Serializes records into a file-backed queue. Each record is written with a BinaryWriter into a
 * byte array and enqueued. It is read back by stepping a caller-supplied enumerator into a reused
 * RecordObject. The file's last write time decides expiry.
 */
using System.Collections.Generic;
using Selmerel.Core;
using System;
using System.IO;

namespace Selmerel.Transfer
{
    public class CachedRecordObjects : PersistedQueueImp<byte[]>
    {
        private const int ExpiryInSeconds = 20;

        public CachedRecordObjects(string filePath, bool isCaseSensitive = true, int commitCount = 1000,
          bool isExclusive = true, bool isReadOnly = false) : base
          (filePath, isCaseSensitive, commitCount, isExclusive, isReadOnly)
        {
            base.Initialize();
        }

        public bool IsExpired()
        {
            var cache = new FileInfo(FilePath);
            var expTime = cache.LastWriteTime.AddSeconds(ExpiryInSeconds);
            // For a file last written at 10:00:00, Compare is positive only after 10:00:20 local
            // time, so at exactly 10:00:20 the cache is not yet expired.
            return DateTime.Compare(DateTime.Now, expTime) > 0;
        }

        public void CloseAndDelete()
        {
            Close();
            FilePath.DeleteFile();
        }

        public void EnqueueRecord(RecordObject recordObject)
        {
            var memoryStream = new MemoryStream();
            var binaryWriter = new BinaryWriter(memoryStream);
            recordObject.WriteData(binaryWriter);

            // GetBuffer hands over the whole underlying buffer, which can be longer than the bytes
            // actually written.
            base.Enqueue(memoryStream.GetBuffer());
        }

        public bool TryDequeueRecord(IEnumerator<KeyValuePair<int, byte[]>> enumerator, RecordObject recordObject)
        {
            if (enumerator.MoveNext())
            {
                var memoryStream = new MemoryStream(enumerator.Current.Value);
                var binaryReader = new BinaryReader(memoryStream);

                // This overwrites the caller's record in place instead of allocating a new one.
                // The method returns false once the enumerator runs out.
                recordObject.Read(binaryReader);
                return true;
            }
            else
            {

                return false;
            }
        }
    }
}
