using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer.TestData
{
    /// <summary>
    /// Defines a generator based on rules that can generator a equences of values for the test data
    /// generation Process.
    /// </summary>
    public abstract class TdGeneratorBase : ProcessorBase, ITdGenerator
    {
        /// <summary>
        /// Generates a number of random values for a specified column with specified settings.
        /// </summary>
        /// <param name="count">The required number of values.</param>
        /// <param name="column">The target column or rules and settings for random value generation.</param>
        /// <returns>A sequence of generated values.</returns>
        public abstract IEnumerable<object> Generate(int count, IColumn column);
    }
}
