/*
 * Carries settable vector database writer options.
 */
namespace Selmerel.Transfer
{
    public interface IHasVectorDbWriterOptions
    {
        VectorDbWriterOptions WriterOptions { get; set; }
    }
}
