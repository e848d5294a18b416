/*
 * One MSTest method constructs an OpenAiEmbedding from a model name and access token and makes no
 * assertions, so it passes whenever construction completes without throwing.
 */
using Selmerel.Core;
using Selmerel.VectorDb.Embedding;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.VectorDb.UnitTest.Embedding
{
	[TestClass]
	public class EmbeddingTestCases
	{
		[TestMethod]
		public void GenerateVectorEmbeddings()
		{
			OpenAiEmbedding openAiEmbedding = new OpenAiEmbedding(new VectorEmbeddingInfo()
			{
				EmbeddingModelName = "text-embedding-ada-002",
				EmbeddingAuthentication = new WebAuthentication { AccessToken = "YOUR_OPENAI_API_KEY" }
			});
		}
	}
}
