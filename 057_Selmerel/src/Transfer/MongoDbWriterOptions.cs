/*
 * Holds the settings for writing to a MongoDB collection: batch size, insert method, whether to
 * create or truncate the collection, bulk insert type, write concern and journal commit. The copy
 * constructor copies them from another instance of this type after the base copy.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.NoSql.MongoDbEnums;

namespace Selmerel.Transfer
{
    public class MongoDbWriterOptions : WriterOptions
    {
        [XmlAttribute]
        public int BulkInsertBatchSize = 10000;

        [XmlAttribute]
        public InsertOptions InsertOptions { get; set; } = InsertOptions.BulkInsert;
        public List<string> KeyFields = new();


        public MongoDbWriterOptions()
        { }

        [XmlAttribute] public virtual bool CreateNewTable { get; set; }
        public bool TruncateCollection { get; set; }
        public BulkInsertType BulkInsertType { get; set; }
        public WriteConcern WriteConcern { get; set; }
        public bool CommitJournal { get; set; }

        public MongoDbWriterOptions(WriterOptions sourceDb) : base(sourceDb)
        {
            // Other source types keep only the base WriterOptions settings. KeyFields and
            // CommitJournal are not copied, even from a MongoDB source.
            if (sourceDb is not MongoDbWriterOptions value)
            {
                return;
            }

            BulkInsertBatchSize = value.BulkInsertBatchSize;
            InsertOptions = value.InsertOptions;
            CreateNewTable = value.CreateNewTable;
            TruncateCollection = value.TruncateCollection;
            BulkInsertType = value.BulkInsertType;
            WriteConcern = value.WriteConcern;
        }
    }
}
