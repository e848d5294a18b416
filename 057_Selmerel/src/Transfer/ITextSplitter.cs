using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Interface to allow multiple text splitter options
    /// </summary>
    public interface ITextSplitter
    {
        /// <summary>
        /// Splits the text using text splitter options
        /// </summary>
        /// <param name="options">Options to use</param>
        /// <param name="text">Text to split</param>
        /// <returns>Split text</returns>
        string[] SplitText(SplitTextOptions options, string text, CancellationToken cancellationToken, IFlowRuntimeContext context);
    }
}
