/*
 * Shapes for deserialising an embeddings JSON response. AiEmbeddingsProcessor reads only Data and
 * each item's Embedding, pairing items by list order rather than Index.
 */
namespace Selmerel.VectorDb.Embedding
{
	public class EmbeddingModel
	{
		public string Object { get; set; }
		public List<Data> Data { get; set; }
		public string Model { get; set; }
		public Usage Usage { get; set; }
	}

	public class Data
	{
		public string Object { get; set; }
		public int Index { get; set; }
		public List<double> Embedding { get; set; }
	}

	public class Usage
	{
		public int PromptTokens { get; set; }
		public int TotalTokens { get; set; }
	}
}
