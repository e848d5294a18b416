/*
 * Holds the settings for writing vectors to a vector database: vector dimension, database and
 * embedding info, metric, index handling, batch size and write strategy. The defaults are a
 * dimension of 1024, batches of 100 and upsert writes.
 */
using Selmerel.Core;
using Selmerel.VectorDb;

namespace Selmerel.Transfer
{
    public class VectorDbWriterOptions : WriterOptions
    {
        public int VectorDimension { get; set; } = 1024;
        public VectorDatabaseInfo VectorDbInfo { get; set; }
        public VectorEmbeddingInfo VectorEmbdInfo { get; set; } 
        public MetricType Metric { get; set; }
        public bool CreateOrReplaceIndex { get; set; }

        public InsertOptions InsertOptions { get; set; } = InsertOptions.BulkInsert;

        public bool DeleteAllVectors { get; set; } = false;

        public int BulkInsertBatchSize { get; set; } = 100;
        public WriteStrategyAction WriteStrategyAction { get; set; } = WriteStrategyAction.Upsert;
        public VectorDbIndex VectorDbIndex { get; set; } = null;


        /// <summary>
        /// Only this constructor creates empty database and embedding info objects.
        /// </summary>
        public VectorDbWriterOptions() { 
            VectorDbInfo = new VectorDatabaseInfo();
            VectorEmbdInfo = new VectorEmbeddingInfo();
        }

        /// <summary>
        /// This constructor has no base(...) call, so base settings such as the filter rules start
        /// at their defaults rather than being copied. VectorDbInfo and VectorEmbdInfo stay null
        /// when the source is of another type.
        /// </summary>
        public VectorDbWriterOptions(WriterOptions writerOptions) {
             if(writerOptions is not VectorDbWriterOptions value) return;
            
            VectorDimension = value.VectorDimension;
            VectorDbInfo = value.VectorDbInfo;
            VectorEmbdInfo = value.VectorEmbdInfo;
            CreateOrReplaceIndex = value.CreateOrReplaceIndex;
            DeleteAllVectors = value.DeleteAllVectors;
            InsertOptions = value.InsertOptions;
            Metric = value.Metric;
            VectorDbIndex = value.VectorDbIndex;
            BulkInsertBatchSize = value.BulkInsertBatchSize;
            WriteStrategyAction = value.WriteStrategyAction;
        }
    }
}
