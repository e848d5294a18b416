/*
 * Shape layouts: default, single tree, double tree or single output value.
 */
namespace Selmerel.TransferControls
{
    public enum ShapeType
    {
        Default,
        SingleTree,
        DoubleTree,
        SingleOutputValue
    }
}
