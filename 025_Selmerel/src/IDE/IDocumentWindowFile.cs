using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.IDE
{
    /// <summary>
    /// Defines the contract for a file based document window.
    /// </summary>
    public interface IDocumentWindowFile :IDocumentWindowContentControl
    {
        /// <summary>
        /// Gets or sets the path to the file opened in this document window.
        /// </summary>
        string FilePath { get; set; }

        /// <summary>
        /// Tells the window to open a file.
        /// </summary>
        /// <param name="filePath">The full path to the file to open.</param>
        /// <returns>True if the file was opened successfully. False otherwise.</returns>
        bool Open(string filePath,IFileContext context=null);
        /// <summary>
        /// Async form of Open; the context argument defaults to null in the same way.
        /// </summary>
        Task<bool> OpenAsync(string filePath, IFileContext context = null);

       
        /// <summary>
        /// Perform any post-opening actions.
        /// </summary>
        void PerformPostOpen();
        
        /// <summary>
        /// Gets this file context.
        /// </summary>
        IFileContext Context { get; set; }
    }
}
