using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Class that takes an object and returns an object after some transformation.
    /// </summary>
    internal interface IObjectSingleProcessor : IProcessor
    {
        /// <summary>
        /// Process a single source and return a single output.
        /// </summary>
        /// <param name="input">The input to be modified.</param>
        /// <returns>The modified input.</returns>
        object Process(dynamic input);
    }
}
