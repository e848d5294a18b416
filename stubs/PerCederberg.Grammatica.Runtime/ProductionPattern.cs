// Stand-in for the Grammatica runtime (see the project file): a grammar production with its alternatives.
// A synthetic production does not show in the parse tree: its children go straight to its parent.
using System.Collections.Generic;

namespace PerCederberg.Grammatica.Runtime
{
    public class ProductionPattern
    {
        private readonly List<ProductionPatternAlternative> _alternatives = new List<ProductionPatternAlternative>();

        public ProductionPattern(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }

        public string Name { get; }

        public bool Synthetic { get; set; }

        public IReadOnlyList<ProductionPatternAlternative> Alternatives => _alternatives;

        public void AddAlternative(ProductionPatternAlternative alt)
        {
            _alternatives.Add(alt);
        }

        public override string ToString()
        {
            return Name + "(" + Id + ")";
        }
    }
}
