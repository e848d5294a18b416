// Stand-in for the Grammatica runtime (see the project file): a production node of the parse tree. Its
// children are the nodes that the analyzer's Child callback adds.
using System.Collections.Generic;

namespace PerCederberg.Grammatica.Runtime
{
    public class Production : Node
    {
        private readonly ProductionPattern _pattern;
        private readonly List<Node> _children = new List<Node>();
        private readonly int _line;
        private readonly int _column;

        public Production(ProductionPattern pattern, int line, int column)
        {
            _pattern = pattern;
            _line = line;
            _column = column;
        }

        public override int Id => _pattern.Id;

        public override string Name => _pattern.Name;

        public ProductionPattern Pattern => _pattern;

        public void AddChild(Node child)
        {
            if (child != null)
            {
                _children.Add(child);
            }
        }

        public override int GetChildCount()
        {
            return _children.Count;
        }

        public override Node GetChildAt(int index)
        {
            return index >= 0 && index < _children.Count ? _children[index] : null;
        }

        public override int GetStartLine()
        {
            return _line;
        }

        public override int GetStartColumn()
        {
            return _column;
        }
    }
}
