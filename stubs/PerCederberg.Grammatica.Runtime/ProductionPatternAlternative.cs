// Stand-in for the Grammatica runtime (see the project file): one alternative of a production, a sequence
// of token and production elements.
using System.Collections.Generic;

namespace PerCederberg.Grammatica.Runtime
{
    public class ProductionPatternAlternative
    {
        private readonly List<ProductionPatternElement> _elements = new List<ProductionPatternElement>();

        public IReadOnlyList<ProductionPatternElement> Elements => _elements;

        /// <summary>Adds a token element, repeated <paramref name="min"/> to <paramref name="max"/> times (-1: no limit).</summary>
        public void AddToken(int id, int min, int max)
        {
            _elements.Add(new ProductionPatternElement(true, id, min, max));
        }

        /// <summary>Adds a production element, repeated <paramref name="min"/> to <paramref name="max"/> times (-1: no limit).</summary>
        public void AddProduction(int id, int min, int max)
        {
            _elements.Add(new ProductionPatternElement(false, id, min, max));
        }
    }
}
