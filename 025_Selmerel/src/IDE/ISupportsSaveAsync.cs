using System.Threading.Tasks;

namespace Selmerel.IDE
{
    /// <summary>
    /// Defines the contract for a task that can be saved asynchronously.
    /// </summary>
    public interface ISupportsSaveAsync : ISupportsSave
    {
        /// <summary>
        /// Async form of Save that can be awaited so the UI thread is not blocked.
        /// </summary>
        Task<bool> SaveAsync();
    }
}
