/*
 * Defines the contract for vector-store readers and the options that configure them. A reader
 * takes an embeddings string and a name-to-value filter and returns an enumerator of matched
 * items. The options add vector size, database, embedding, index, top-K and metadata settings to
 * the general reader options.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.VectorDb.Embedding;

namespace Selmerel.Transfer
{
	public abstract class VectorDbReaderBase
	{
		public abstract IEnumerator<MatchedItem> Read(string embeddings, Dictionary<string, string> filter);
	}

	public class VectorDbReaderOptions : ReaderOptions
	{
		/// <summary>
		/// The defaults are a dimension of 1024 and 5 top documents.
		/// </summary>
		public int VectorDimension { get; set; } = 1024;

        public VectorDbReaderOptions()
        {
            VectorDbInfo = new VectorDatabaseInfo();
            VectorEmbdInfo = new VectorEmbeddingInfo();
		}

        public VectorDbReaderOptions(ReaderOptions readerOptions)
        {
            // For any other ReaderOptions type, this constructor copies nothing and leaves
            // VectorDbInfo and VectorEmbdInfo null, unlike the parameterless constructor. It
            // assigns only the six vector settings below.
            if(readerOptions is not  VectorDbReaderOptions vectorDbReaderOptions)
            {
                return;
            }
            VectorDimension = vectorDbReaderOptions.VectorDimension;
            VectorDbInfo = vectorDbReaderOptions.VectorDbInfo;
            VectorEmbdInfo = vectorDbReaderOptions.VectorEmbdInfo;
            TopKDocuments = vectorDbReaderOptions.TopKDocuments;
            VectorDbIndex = vectorDbReaderOptions.VectorDbIndex;
            IncludeMetadataInResponse = vectorDbReaderOptions.IncludeMetadataInResponse;

        }

        public VectorDatabaseInfo VectorDbInfo { get; set; }
        public VectorEmbeddingInfo VectorEmbdInfo { get; set; }
		public VectorDbIndex VectorDbIndex { get; set; }
        public int TopKDocuments { get; set; } = 5;
        public bool IncludeMetadataInResponse { get; set; }

    }
}
