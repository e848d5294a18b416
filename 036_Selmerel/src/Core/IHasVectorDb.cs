
namespace Selmerel.Core
{
    /// <summary>
    /// Interface for instances that have a vector database connection
    /// </summary>
    public interface IHasVectorDb
    {
        /// <summary>
        /// Gets the vector database connection
        /// </summary>
        ICreatesConnection VectorRepo { get; }
    }
    
    /// <summary>
    /// Information about a stored vector document
    /// </summary>
    public class VectorDocumentInfo
    {
        /// <summary>
        /// Gets or sets the unique identifier for the document
        /// </summary>
        public string Id { get; set; }
        
        /// <summary>
        /// Gets or sets the original file path of the document
        /// </summary>
        public string FilePath { get; set; }
        
        /// <summary>
        /// Gets or sets the content-based hash used for deduplication and change detection
        /// </summary>
        public string ContentHash { get; set; }
    }
}
