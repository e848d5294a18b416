// Stand-in for the Grammatica runtime (see the project file): the callbacks run over the parse tree as the
// parser builds it. For each production node: Enter, then Child for each child node (after that child's
// own Exit), then Exit, whose result takes the node's place (null drops it). Tokens get Enter and Exit.
// Left alone, the callbacks build the plain parse tree.
namespace PerCederberg.Grammatica.Runtime
{
    public class Analyzer
    {
        public virtual void Enter(Node node)
        {
        }

        public virtual Node Exit(Node node)
        {
            return node;
        }

        public virtual void Child(Production node, Node child)
        {
            node.AddChild(child);
        }
    }
}
