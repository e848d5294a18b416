/*
 * String constants shared by the vector database code: REST path segments, the JSON content type,
 * header and index defaults, and PostgreSQL full-text function and configuration names.
 */
namespace Selmerel.VectorDb
{
    public class VectorDbConstants
    {
        public const string STR_HTTPs = "https://";
        public const string application_json = "application/json";
        /// <summary>
        /// These are appended directly to a host URL, so they begin with a slash and the host must
        /// not end in one.
        /// </summary>
        public const string vectors_upsert = "/vectors/upsert";
        public const string vectors_delete = "/vectors/delete";
        public const string vectors_update = "/vectors/update";
        public const string api_key = "api-key";
        public const string bearer = "Bearer";
        public const string cosine = "cosine";
        /// <summary>
        /// CreateIndex sends this pod type, and cosine, when the index leaves them null.
        /// </summary>
        public const string STR_PODTYPE = "p1.x1";
        public const string STR_DATABASES = "databases";
        public const string STR_COLLECTIONS = "collections";
        public const string STR_ID = "Id";
        public const string STR_VALUE = "Value";
        public const string STR_VECTOREMBEDDING = "vectorEmbedding";
        public const string STR_EMBEDDINGS = "Embeddings";
        public const string STR_VECTORINPUTMETA = "vectorInputMeta";
        /// <summary>
        /// Read lowercases this to build the query path.
        /// </summary>
        public const string Query = "Query";
        public const string Score = "Score";
        public const string Metadata = "Metadata";
        public const string Deployments = "deployments";
        public const string open_ai = "openai";
        public const string TsRankEnglish = "rank_english";
        public const string TsRankSimple = "rank_simple";
        public const string TsRank = "ts_rank";
        public const string WebsearchToTsquery = "websearch_to_tsquery";
        public const string STR_English = "english";
        public const string STR_Simple = "simple";
    }
}
