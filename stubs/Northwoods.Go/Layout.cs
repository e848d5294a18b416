// Stand-in for Northwoods Go (automatic layouts), written from the calls this product makes; not the vendor's code.
// The layouts keep their settings and do nothing visible: nodes stay where they are.
using Northwoods.Go;

namespace Northwoods.Go.Layout
{
    public enum GoLayoutDirection { Right, Down, Left, Up }
    [System.Flags] public enum GoLayoutLayeredDigraphPack { None = 0, Expand = 1, Straighten = 2, Median = 4, All = 7 }
    public enum GoLayoutLayeredDigraphInitIndices { Naive, DepthFirstOut, DepthFirstIn }
    public enum GoLayoutTreeStyle { Layered, LastParents, Alternating, RootOnly }
    public enum GoLayoutTreeArrangement { Vertical, Horizontal, FixedRoots }

    public abstract class GoLayout
    {
        public GoDocument Document { get; set; }
        public GoView View { get; set; }
        public bool SetsPortSpots { get; set; }
        public virtual void PerformLayout() { }
    }
    public class GoLayoutForceDirected : GoLayout { }
    public class GoLayoutLayeredDigraph : GoLayout
    {
        public GoLayoutDirection DirectionOption { get; set; }
        public float ColumnSpacing { get; set; }
        public float LayerSpacing { get; set; }
        public GoLayoutLayeredDigraphPack PackOption { get; set; }
        public GoLayoutLayeredDigraphInitIndices InitializeOption { get; set; }
    }
    public class GoLayoutTreeNetwork
    {
        public GoLayoutTreeNetwork(GoDocument doc) { Document = doc; }
        public GoDocument Document { get; }
    }
    public class GoLayoutTree : GoLayout
    {
        public GoLayoutTreeStyle Style { get; set; }
        public GoLayoutTreeNetwork Network { get; set; }
        public bool SetsPortSpot { get; set; }
        public float NodeSpacing { get; set; }
        public GoLayoutTreeArrangement Arrangement { get; set; }
    }
}

namespace Northwoods.Go.Tools
{
    // The product names this namespace in a using line only; one internal marker keeps the namespace present.
    internal static class ToolsNamespace { }
}
