/*
 * Request body for a text-splitting service. The request wraps a SplitOptions object under the
 * options key, which carries the text, chunk size and overlap, the split method, separators, chunk
 * count, and tokenizer and model settings under snake_case JSON names.
 */
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer;

public class SplitTextRequest
{
    [JsonProperty("options")]
    public SplitOptions SplitOptions { get; set; }
}

public class SplitOptions
{
    [JsonProperty("text")]
    public string Text { get; set; }

    [JsonProperty("chunk_size")]
    public int ChunkSize { get; set; }

    [JsonProperty("chunk_overlap")]
    public int ChunkOverlap { get; set; }

    /// <summary>
    /// Serialized as split_type, not split_method.
    /// </summary>
    [JsonProperty("split_type")]
    public string SplitMethod { get; set; }

    [JsonProperty("separator")]
    public string Separator { get; set; }

    /// <summary>
    /// Sent as one string rather than as a JSON array.
    /// </summary>
    [JsonProperty("list_of_separators")]
    public string ListOfSeparators { get; set; }

    [JsonProperty("number_of_chunks")]
    public int NumberOfChunks { get; set; }

    [JsonProperty("tokenizer")]
    public string Tokenizer { get; set; }

    [JsonProperty("tokens_per_chunk")]
    public int TokensPerChunk { get; set; }

    // Model might contain extra options relevant to a specific TextSplit
    [JsonProperty("model")]
    public string Model { get; set; }

    [JsonProperty("encoder_model")]
    public string EncoderModel { get; set;}
}
