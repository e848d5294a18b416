/*
 * Exposes an implementer's ModelClassType: classification, regression or none.
 */
namespace Selmerel.Transfer.Dataflow
{
    public interface IHasModel
    {
        ModelClassType ModelClassType { get; }

    }
}
