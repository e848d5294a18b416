// Stand-in for the Grammatica runtime (see the project file): a node of the parse tree, either a Token or a
// Production. Written from what the generated parsers, analyzers and tree builders call.
namespace PerCederberg.Grammatica.Runtime
{
    public abstract class Node
    {
        /// <summary>The token or production pattern id of this node.</summary>
        public abstract int Id { get; }

        /// <summary>The token or production pattern name of this node.</summary>
        public abstract string Name { get; }

        public int GetId()
        {
            return Id;
        }

        /// <summary>Line (1-based) where the node starts in the input.</summary>
        public abstract int GetStartLine();

        /// <summary>Column (1-based) where the node starts in the input.</summary>
        public abstract int GetStartColumn();

        public virtual int GetChildCount()
        {
            return 0;
        }

        /// <summary>The child at <paramref name="index"/>, or null when there is none.</summary>
        public virtual Node GetChildAt(int index)
        {
            return null;
        }

        public override string ToString()
        {
            return Name + "(" + Id + ")";
        }
    }
}
