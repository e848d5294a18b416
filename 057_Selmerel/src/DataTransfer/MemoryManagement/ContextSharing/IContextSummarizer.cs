/*
 * Declares asynchronous summarization into a ContextSummary and a synchronous token-count estimate
 * for a piece of text.
 */
namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing;

public interface IContextSummarizer
{
    Task<ContextSummary> SummarizeAsync(SummarizationRequest request, CancellationToken cancellationToken = default);

    int EstimateTokenCount(string text);
}
