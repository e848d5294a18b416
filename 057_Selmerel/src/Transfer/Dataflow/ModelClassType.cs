/*
 * None is last (value 2), so the default value is Classification.
 */
namespace Selmerel.Transfer.Dataflow
{
    public enum ModelClassType
    {
        Classification,
        Regression,
        None
    }
}
