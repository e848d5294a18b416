/*
 * Holds one cached record under an entity tag, keeping the record in a temporary binary file
 * rather than in memory. The record constructor writes the file at once through a
 * BinaryRecordWriter, using a layout built from the record's metadata. GetData reopens that file
 * with a fresh reader on each call, and disposal deletes the file.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents methods of interacting with etag key values
    /// </summary>
    public class ETagCachedItem : DisposableBase
    {
        private readonly BaseLayout _Layout;
        private string _TempPath;

        public ETagCachedItem(string eTag, RecordObject record)
        {
            Etag = eTag;
            _Layout = new RecordLayout(record.Meta);

            Write(record);
            CreatedDtm = DateTime.Now;
        }

        /// <summary>
        /// Writes no file and builds no layout, so only the tag and its creation time are held.
        /// </summary>
        public ETagCachedItem(string eTag)
        {
            Etag = eTag;
            CreatedDtm = DateTime.Now;
        }
        public string Etag { get; }

        public DateTime CreatedDtm { get; }

        private void Write(RecordObject record)
        {
            _TempPath = TempFileManager.GetTempFileName("ETag");

            using var writer = new BinaryRecordWriter(_Layout, _TempPath, null);
            writer.Initialize();
            writer.Process(record);
        }

        public RecordObject GetData(IFlowRuntimeContext context)
        {
            using var reader = new BinaryRecordReader(_TempPath, _Layout, false, context);
            reader.Open();
            // Returns the first record read from the file, which is the single record Write
            // stored.
            return reader.Read();
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);

                // The file is removed only on explicit disposal and only if a path was created;
                // the catch below swallows any exception, so disposal never throws from here.
                if (disposing && !string.IsNullOrWhiteSpace(_TempPath))
                {
                    FilePath.DeleteFileIfExists(_TempPath);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
