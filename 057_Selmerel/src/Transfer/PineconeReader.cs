/*
 * Declares a Pinecone-backed reader on the vector-database reader base type, and MatchedItem, the
 * Newtonsoft.Json shape of one matched entry. The reader's constructor creates its provider from
 * the options it receives and prepares it.
 */
using Selmerel.VectorDb;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;

namespace Selmerel.Transfer
{
    public class PineconeReader: VectorDbReaderBase
    {
        private readonly PineconeDbProvider _pineconeDbProvider;
        private VectorDbReaderOptions ReaderOptions;
        public PineconeReader(VectorDbReaderOptions dbReaderOptions)
        {
            this.ReaderOptions = dbReaderOptions;
            _pineconeDbProvider = new PineconeDbProvider(this.ReaderOptions.VectorDbInfo);
            // Index properties are set once, during construction, before any read is attempted.
            _pineconeDbProvider.SetIndexProperties();
        }

        public override IEnumerator<MatchedItem> Read(string embeddings, Dictionary<string, string> filter)
        {
            return null;
        }
    }

    public class MatchedItem
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Nullable, so a payload without a score deserializes to null rather than 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("score")]
        public double? Score { get; set; }

        [Newtonsoft.Json.JsonProperty("values")]
        public List<object> Values { get; set; }

        [Newtonsoft.Json.JsonProperty("metadata")]
        public Dictionary<string, object> Metadata { get; set; }
    }
}
