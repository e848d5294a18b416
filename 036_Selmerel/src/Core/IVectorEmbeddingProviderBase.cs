/*
 * Turns text into double[] embeddings, either blocking or by Task, and also in a batch for a
 * read-only list of texts.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using System.Threading.Tasks;

namespace Selmerel.Core;

public interface IVectorEmbeddingProviderBase : IProcessor, IDisposable
{
    double[] GetEmbedding(string text);

    Task<double[]> GetEmbeddingAsync(string text);

    Task<IReadOnlyList<double[]>> GetEmbeddingsAsync(IReadOnlyList<string> texts);
}
