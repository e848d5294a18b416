using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Interface extended by actions that process a record one at a time.
    /// </summary>
    public interface ISingleProcessor : IProcessor
    {
        /// <summary>
        /// Takes one mapped record and returns the result for it.
        /// </summary>
        object Process(RecordObject mapped);
    }
}
