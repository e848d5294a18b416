/*
 * Empty class with only a public parameterless constructor; it holds no state.
 */
namespace JaldaLin
{
    public class NodeStatus
    {

        public NodeStatus() { }
    }





}
